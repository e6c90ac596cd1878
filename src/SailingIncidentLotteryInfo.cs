/*
 * Lottery row whose CompareTo orders rows by priority, lowest first; comparing it against another
 * type throws InvalidCastException.
 */
using System;

[Serializable]
public class SailingIncidentLotteryInfo : IComparable
{
	public string lotteryName;

	public bool tapCheck;

	public float loopCheck;

	public int remainWeight;

	public int priority;

	public int CompareTo(object obj)
	{
		return this.priority.CompareTo(((SailingIncidentLotteryInfo)obj).priority);
	}
}
