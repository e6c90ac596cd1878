using UnityEngine;

/// <summary>
/// The scene's canvases: PopUICanvas lies above the windows and holds the tutorial view.
/// </summary>
public class CanvasManager : HESingleton<CanvasManager>
{
    [SerializeField] private Canvas m_PopUICanvas;

    public Canvas PopUICanvas
    {
        get { return m_PopUICanvas; }
    }
}
