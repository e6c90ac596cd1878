/// <summary>
/// The three resource kinds: coin, diamond and prestige.
/// </summary>
public enum EResourceType
{
    COIN,
    DIAMOND,
    PRESTIGE
}
