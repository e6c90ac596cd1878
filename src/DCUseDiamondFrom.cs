/// <summary>
/// What diamonds were spent on: speed-ups, investing, captains or task refreshes.
/// </summary>
public enum DCUseDiamondFrom
{
    SailSpeedUp,
    BuildSpeedUp,
    Invest,
    UnlockCaptain,
    RefreshTask
}
