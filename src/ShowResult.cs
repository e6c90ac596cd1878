/// <summary>
/// Outcome of a shown video: Finished answers OK, others cancel.
/// </summary>
public enum ShowResult
{
    Failed,
    Skipped,
    Finished
}
