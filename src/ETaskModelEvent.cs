/// <summary>
/// The task model's single event: a task started.
/// </summary>
public enum ETaskModelEvent
{
    TASK_START
}
