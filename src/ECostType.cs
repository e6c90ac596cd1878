/// <summary>
/// What a cost is paid in: coins or diamonds, with UNKNOWN as zero.
/// </summary>
public enum ECostType
{
    UNKNOWN = 0,
    COST_COIN = 1,
    COST_DIAMONDS = 2
}
