/// <summary>
/// Five kinds of scheduled message, with explicit numbers starting at 1 rather than 0.
/// </summary>
public enum ScheduleMessageType
{
    RecallAfter48Hours = 1,
    ShipBuildComplete = 2,
    MainShipEnterNewPort = 3,
    MainShipSailComplete = 4,
    ShipCanRecive = 5
}
