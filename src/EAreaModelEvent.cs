/// <summary>
/// The area model's single event: a port-invest award can be accepted.
/// </summary>
public enum EAreaModelEvent
{
    AREA_PORT_INVEST_AWARD_CAN_ACCEPT
}
