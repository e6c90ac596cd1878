/// <summary>
/// Voyage incidents; MainShipModel records them per route and announces storms and pirate attacks.
/// </summary>
public enum EEvent
{
    GOLD_BOX = 0,
    DIAMOND_BOX = 1,
    DIAMOND_ISLAND = 2,
    DASH_EVENT = 3,
    SPEEDUP_EVENT = 4,
    MERMAID_EVENT = 5,
    STORM_EVENT = 6,
    PIRATE_ATTACK_EVENT = 7
}
