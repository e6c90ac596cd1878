using UnityEngine;

/// <summary>
/// The world map of the port list with its port icons, children of the map named "port_" plus
/// the port id.
/// </summary>
public class PortIconDrawer : HESingleton<PortIconDrawer>
{
    [SerializeField] private RectTransform m_Map;

    /// <summary>
    /// Moves the map so that the port's icon sits in its middle.
    /// </summary>
    public void LocationPort(int portId)
    {
        RectTransform icon = m_Map.Find("port_" + portId) as RectTransform;
        m_Map.anchoredPosition = new Vector2(-icon.anchoredPosition.x, -icon.anchoredPosition.y);
    }
}
