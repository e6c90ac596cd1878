/// <summary>
/// The sailor model's events: an NPC hired, one hireable, a friend's unlock accepted.
/// </summary>
public enum ESailorModelEvent
{
    EMPLOY_NPC,
    NPC_CAN_EMPLOY,
    FRIEND_ACCEPT_UNLOCK_REQUEST
}
