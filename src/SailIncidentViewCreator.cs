using UnityEngine;

/// <summary>
/// Puts the floating boxes and the island on the sea of the sailing screen, behind its panels, and
/// takes them away.
/// </summary>
public class SailIncidentViewCreator : MonoBehaviour
{
    [SerializeField] private SimpleFloater m_GoldBoxPrefab;
    [SerializeField] private SimpleFloater m_DiamondBoxPrefab;
    [SerializeField] private SimpleFloater m_DiamondIslandPrefab;

    public SimpleFloater AddGoldBoxToStage()
    {
        return AddToStage(m_GoldBoxPrefab, "GoldBox");
    }

    public SimpleFloater AddDiamondBoxToStage()
    {
        return AddToStage(m_DiamondBoxPrefab, "DiamondBox");
    }

    public SimpleFloater AddDiamondIslandToStage()
    {
        return AddToStage(m_DiamondIslandPrefab, "DiamondIsland");
    }

    public void RemoveChild(GameObject child)
    {
        Destroy(child);
    }

    private SimpleFloater AddToStage(SimpleFloater prefab, string name)
    {
        SimpleFloater floater = Instantiate(prefab);
        floater.name = name;
        floater.transform.SetParent(transform, false);
        floater.transform.SetSiblingIndex(0);
        return floater;
    }
}
