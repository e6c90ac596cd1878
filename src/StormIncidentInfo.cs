using System;

/// <summary>
/// The storm of a route, kept in RouteInfo.StormInfo so that it outlives a restart.
/// </summary>
[Serializable]
public class StormIncidentInfo
{
	/// <summary>
	/// When the storm began (ms).
	/// </summary>
	public long StartTime;
	/// <summary>
	/// Finger lines still to be swiped before the storm clears.
	/// </summary>
	public int RemainFingerLineCount;
}
