using System;

/// <summary>
/// Marks the GuideModel method that checks one condition type.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class GuideConditionCheckerAttribute : Attribute
{
	public GuideConditionType conditionType;

	public GuideConditionCheckerAttribute(GuideConditionType conditionType)
	{
		this.conditionType = conditionType;
	}
}
