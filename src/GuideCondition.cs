using System;
using System.Collections.Generic;

[Serializable]
public class GuideCondition
{
	public GuideConditionType conditionType;

	/// <summary>
	/// Read by position by the condition's checker in GuideModel.
	/// </summary>
	public List<int> paramList;
}
