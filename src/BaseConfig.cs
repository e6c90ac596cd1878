/// <summary>
/// Base of every config table. ConfigLoader calls AfterLoad once the table's JSON is read, so each
/// table can build its indexes.
/// </summary>
public abstract class BaseConfig
{
	public abstract void AfterLoad();
}
