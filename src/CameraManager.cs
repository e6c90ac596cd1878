using UnityEngine;

/// <summary>
/// The scene's cameras: the UI camera that draws the windows and the map camera that draws the
/// world map, with the conversions between their world and the screen.
/// </summary>
public class CameraManager : HESingleton<CameraManager>
{
    [SerializeField] private Camera m_UICamera;
    [SerializeField] private Camera m_MapCamera;

    public Camera UICamera
    {
        get { return m_UICamera; }
    }

    public Vector3 ScreenToWorldPointInUICamera(Vector3 screenPoint)
    {
        return m_UICamera.ScreenToWorldPoint(screenPoint);
    }

    public Vector3 WorldToScreenPointInUICamera(Vector3 worldPoint)
    {
        return m_UICamera.WorldToScreenPoint(worldPoint);
    }

    public Vector3 WorldToScreenPointInMapCamera(Vector3 worldPoint)
    {
        return m_MapCamera.WorldToScreenPoint(worldPoint);
    }
}
