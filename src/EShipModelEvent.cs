/// <summary>
/// The ship model's events: a ship finished building and a ship set sail.
/// </summary>
public enum EShipModelEvent
{
    SHIP_BUILD_COMPLETE,
    SHIP_START_SAIL
}
