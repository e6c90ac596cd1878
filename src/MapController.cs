using UnityEngine;

/// <summary>
/// Shows the world map while at least one window that requires it is open (BaseUI's map flag).
/// </summary>
public class MapController : HESingleton<MapController>
{
    [SerializeField] private GameObject m_Map;

    private int m_ShowCount;

    private void Awake()
    {
        m_Map.SetActive(false);
    }

    public void ShowMap()
    {
        m_ShowCount++;
        m_Map.SetActive(true);
    }

    public void HideMap()
    {
        m_ShowCount--;
        m_Map.SetActive(m_ShowCount > 0);
    }
}
