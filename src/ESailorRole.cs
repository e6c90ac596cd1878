/// <summary>
/// A sailor's post aboard: captain as zero, first mate as one.
/// </summary>
public enum ESailorRole
{
    CAPTAIN = 0,
    FIRST_MATE = 1
}
