/// <summary>
/// Events MainShipModel dispatches: status changes, pirate attacks, and storms starting and ending.
/// </summary>
public enum EMainShipModelEvent
{
    STATUS_CHANGED,
    PRIATE_HAPPENED,
    STORM_HAPPENED,
    STORM_END
}
