using System;
using System.Collections.Generic;

/// <summary>
/// A short goal shown in the guide bar; desc is shown as it is written.
/// </summary>
[Serializable]
public class Guide
{
	public int id;

	public string desc;

	public long awardCoin;

	public long awardDiamond;

	public List<GuideCondition> triggerConditions;

	public List<GuideCondition> completeConditions;

	public List<GuideCondition> skipConditions;
}
