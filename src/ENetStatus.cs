/// <summary>
/// Ordered: LeaderboardUI and InviteListUI read everything up to LOGIN_FB_FAILED as not logged in
/// and everything up to LOGINING as in progress.
/// </summary>
public enum ENetStatus
{
    LOGIN_FB_FAILED = 0,
    LOGINING = 1,
    SCOREID_CHECKED = 2
}
