/// <summary>
/// Three parts of the day: morning, noon and night.
/// </summary>
public enum ETimePeriodType
{
    MORNING,
    NOON,
    NIGHT
}
