using System;

[Serializable]
public class MainShipInfo : ShipInfo
{
	/// <summary>
	/// 正在探索的航线ID
	/// </summary>
	public int ChoseExploreRouteId;

	/// <summary>
	/// 当前已探索进度。this.info.exploreEndTime - TimeStamp.getTimeStamp();
	/// </summary>
	public float CurrentExploreProgress;
}
