/*
 * Serializable settings row for one sailing incident, keyed by eventName in SailingIncidentConfig,
 * with its limits, lottery name and weight.
 */
using System;

[Serializable]
public class SailingIncidentInfo
{
	public EEvent eventName;

	public bool isInstant;

	public int levelLimit;

	public bool videoLimit;

	public ERouteType[] injunctionRouteType;

	public EEvent[] injunctionHappened;

	public EEvent[] injunctionInProgress;

	public int maxTimeInRoute;

	public string lotteryName;

	public int weight;
}
