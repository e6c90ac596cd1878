/// <summary>
/// Route kinds; RefreshRouteList deals all but ROUND, and SailComplete counts races and trades.
/// </summary>
public enum ERouteType
{
    NORMAL = 0,
    SHORT_DISTANCE_TRADE = 1,
    LONG_DISTANCE_TRADE = 2,
    ROUND = 3,
    NEW = 4,
    RACE = 5
}
