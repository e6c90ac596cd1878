/// <summary>
/// Kinds of push message, numbered from 1, so the default value 0 names no kind.
/// </summary>
public enum PushMessageType
{
    REQUEST_FRIEND_UNLOCK_NPC = 1,
    REQUEST_SCORE_ID = 2,
    ACCEPT_FRIEND_REQUEST = 3
}
