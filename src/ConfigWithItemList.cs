using System.Collections.Generic;

/// <summary>
/// A config table whose rows are kept in ItemList, in the order the data lists them.
/// </summary>
public abstract class ConfigWithItemList<T> : BaseConfig
{
	public List<T> ItemList;
}
