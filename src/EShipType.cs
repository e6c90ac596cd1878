/// <summary>
/// Main or normal ship; routes and port distances are looked up by this type.
/// </summary>
public enum EShipType
{
    MAIN_SHIP = 0,
    NORMAL_SHIP = 1
}
