/// <summary>
/// Kinds of content, with UNKNOWN as zero and so the default.
/// </summary>
public enum ContentType
{
    UNKNOWN,
    TREASURE,
    PRESTIGE,
    LOG
}
