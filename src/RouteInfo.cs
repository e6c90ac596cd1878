/*
 * Holds one sailing route of a ship and derives its timing from the ship's current speed.
 * SailEndTime projects the arrival from the remaining distance at the moment it is read, and
 * SailRemainTime clamps the difference to zero. GetExpressCostTime computes the sped-up duration
 * for the main ship only, and Clone makes a shallow member-wise copy.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RouteInfo : System.ICloneable
{
	public int ShipId;
	public EShipType ShipType;
	public int StartPort;
	public int EndPort;
	public ERouteType RouteType;
	public long SailStartTime;
	public long ExpressEndTime;
	public long ExpressStopTime;
	public long SailCompleteTime;
	public float TotalDistance;
	public float RemainDistance;
	public long LastBalanceTime;
	public PirateInfo PirateInfo;
	public StormIncidentInfo StormInfo;
	public bool TaskRoute;
	public float BasicProfit;
	public List<EEvent> TriggedEvents = new List<EEvent>();

    /// <summary>
    /// ship
    /// </summary>
    public RouteInfo(int shipId, EShipType shipType, int startPort, int endPort, ERouteType type)
	{
		this.ShipId = shipId;
		this.ShipType = shipType;
		this.StartPort = startPort;
		this.EndPort = endPort;
		this.RouteType = type;
	}

	#region ICloneable implementation
	object ICloneable.Clone ()
	{
		return this.Clone ();
	}
	#endregion

	public long SailEndTime
	{
		get{
            float speed = 0f;
            if (ShipType == EShipType.MAIN_SHIP)
            {
                speed = MainShipModel.Instance.MainShipInfo.Speed;
            }
            else
            {
                speed = ShipModel.Instance.GetShipInfo(ShipId).Speed;
            }
			// E.g. 600 remaining at speed 2 gives 300 s, so the end time is now plus 300000 ms;
			// the result changes with every read.
			float seconds = this.RemainDistance / speed;
			return (HEUtils.GetTimeStamp(false) + Convert.ToInt64(seconds*1000));
		}
	}

	public long SailRemainTime
	{
		get{
			long now = HEUtils.GetTimeStamp(false);
			long remainMs = this.SailEndTime - now;
			return (remainMs <= 0L) ? 0L : remainMs;
		}
	}
	
	public long GetExpressCostTime ()
	{
		if (ShipType != EShipType.MAIN_SHIP) {
			return 0L;
		}
		MainShipInfo mainInfo = MainShipModel.Instance.MainShipInfo;
		float distance = ConfigLoader.Instance.PortDistanceConfig.GetPortDistance (EShipType.MAIN_SHIP, StartPort, EndPort);
		// Starts at 2, grows 0.1 per level and caps at 5; e.g. level 20 gives 4, and level 40
		// gives 6, which is capped to 5.
		float multiplier = mainInfo.Level / 10.0F + 2.0F;
		multiplier = (multiplier > 5.0F) ? 5f : multiplier;
		float tap = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig (mainInfo.Level).tap;
		// E.g. distance 1000, speed 10, multiplier 4 and tap 1 give 20 s, floored to 20000 ms.
		float seconds = distance / (mainInfo.Speed * (multiplier + tap));
		return	Convert.ToInt64 (Math.Floor (seconds * 1000));
	}
	public override string ToString ()
	{
        return string.Format("[RouteInfo] from {0:D} to {1:D}", this.StartPort, this.EndPort);
    }

    public RouteInfo Clone()
    {
        // MemberwiseClone leaves PirateInfo, StormInfo and the TriggedEvents list shared between
        // the original and the copy.
        return (RouteInfo)this.MemberwiseClone();
    }

	/// <summary>
	/// 是否竞速一次成功，竞速一次成功的情况下获得可以探索的路线.特殊：收益翻两番，额外一个宝箱
	/// </summary>
	/// <returns><c>true</c>, if success was successed, <c>false</c> otherwise.</returns>
	public bool RaceSuccess ()
	{
		// Both times must be set above 0, and the sail must have finished before the express end
		// time.
		return (this.SailCompleteTime > 0L) && (this.ExpressEndTime > 0L) && (this.SailCompleteTime < this.ExpressEndTime);
	}
}
