/// <summary>
/// Ship states; MainShipModel's Update moves the ship only while its status is SAILING.
/// </summary>
public enum EShipStatus
{
    IDLE = 0,
    SAILING = 1,
    SAIL_COMPLETE = 2,
    SAIL_PIRATE_ATTACK = 3,
    EXPLORING = 4,
    BUILDING = 5,
    BUILD_COMPLETE = 6
}
