/// <summary>
/// The category LogModel.AddLog stores with each log entry: on-line or off-line.
/// </summary>
public enum ELogCategory
{
    ON_LINE = 0,
    OFF_LINE = 1
}
