using System;

/// <summary>
/// Names the builder that turns a table's design data into the config file, for tables that are
/// not plain rows.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class CustomConfigBuilderAttribute : Attribute
{
	public CustomConfigBuilderAttribute(string builderName)
	{
	}
}
