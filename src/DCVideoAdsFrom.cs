/// <summary>
/// Where a video ad button was shown from; DCManager logs its name.
/// </summary>
public enum DCVideoAdsFrom
{
    SailSpeedUp,
    Mermaid,
    DiamondIsland,
    Pray
}
