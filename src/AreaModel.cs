/*
 * Keeps one AreaInfo per area id in a list and tracks each area's invest prestige awards. When a
 * port's invest level rises, PortInvestComplete marks that level as ready once every port in the
 * area has reached it. AcceptInvestAward then moves the level from the ready list to the accepted
 * list, and GetAreaAcceptedPrestigeNum sums the configured prestige for the accepted levels.
 * Changes call SetDataModified and dispatch AREA_PORT_INVEST_AWARD_CAN_ACCEPT.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Area data module
/// </summary>
public class AreaModel : AbstractModel
{
	public List<AreaInfo> areaListInfo = new List<AreaInfo>();

	public AreaModel()
	{
	}

	//默认实现
	public static AreaModel Instance
	{
		get
		{
			return GetInstance<AreaModel> ();
		}
	}

	#region Overrides of AbstractModel
	/// <summary>
	/// Replaces a null list with an empty one so the lookups below can iterate it.
	/// </summary>
	public override void AfterLoad() 
	{
		if (areaListInfo == null) {
			areaListInfo = new List<AreaInfo> ();
		}
	}
	public override void OnApplicationPause(bool paused) {}

	public override void Update(){}
	#endregion


	/// <summary>
	/// Searches by id in list order; on a miss it creates the record, appends it and marks data
	/// modified, so even a read can change saved data, and the result is never null.
	/// </summary>
	public AreaInfo GetAreaInfo(int areaId)
	{
		foreach (AreaInfo info in areaListInfo) {
			if (info.areaId != areaId) {
				continue;
			}
			return info;
		}

		AreaInfo newInfo = new AreaInfo ();
		newInfo.areaId = areaId;
		areaListInfo.Add (newInfo);
		SetDataModified ();
		return newInfo;
	}

	/// <summary>
	/// Unlike GetAreaInfo, this lookup never creates a record, so an unknown area reads as not
	/// accepted.
	/// </summary>
	public bool PortInvestPrestigeAwardAccepted(int areaId, int investLevel)
	{
		if (areaListInfo.Count == 0) {
			return false;
		}
		foreach (AreaInfo info in areaListInfo) {
			if (info.areaId != areaId) {
				continue;
			}
			return info.investPrestigeAwardAcceptLevels.Contains (investLevel);
		}
		return false;
	}

	public void AcceptInvestAward(int areaId, int investLevel)
	{
		AreaInfo areaInfo = GetAreaInfo (areaId);
		// Accepting the same level twice does nothing, so neither list changes and no event is
		// sent.
		if (areaInfo.investPrestigeAwardAcceptLevels.Contains (investLevel)) {
			return;
		}

		areaInfo.investPrestigeAwardAcceptLevels.Add (investLevel);
		// Remove does nothing if the level was never marked ready, so acceptance does not depend
		// on PortInvestComplete having run first.
		areaInfo.investCanAcceptPrestigeLevels.Remove (investLevel);
		SetDataModified ();
		DispatchEvent (EAreaModelEvent.AREA_PORT_INVEST_AWARD_CAN_ACCEPT);
	}

	public int GetAreaAcceptedPrestigeNum(int areaId)
	{
		AreaInfo areaInfo = GetAreaInfo (areaId);
		if (areaInfo.investPrestigeAwardAcceptLevels.Count == 0) {
			return 0;
		}

		// Every accepted level must be a key of InvestLevelPrestigeAward, since the indexer throws
		// on a missing key; e.g. accepted levels {2,4} with awards 2→10 and 4→30 give 40.
		Area area = ConfigLoader.Instance.AreaConfig.AreaList [areaId];
		Dictionary<int,int> dic = area.InvestLevelPrestigeAward;
		int prestigeNum = 0;
		foreach (int level in areaInfo.investPrestigeAwardAcceptLevels) {
			prestigeNum += dic [level];
		}
		return prestigeNum;
	}

	//港口投资升级时检查, level - 投资后的等级
	public void PortInvestComplete(int portId, int level)
	{
		int areaId = ConfigLoader.Instance.PortConfig.GetPortConfig (portId).area;
		Area areaCfg = ConfigLoader.Instance.AreaConfig.AreaList [areaId];
		Dictionary<int,int> dic = areaCfg.InvestLevelPrestigeAward;
		// Only levels that have a configured award count; any other level returns before an area
		// record is created.
		if (!dic.ContainsKey (level)) {
			return;
		}

		AreaInfo areaInfo = GetAreaInfo (areaId);
		if (areaInfo.investPrestigeAwardAcceptLevels.Contains (level)) {
			return;
		}

		List<SinglePortConfig> portCfgList = ConfigLoader.Instance.PortConfig.GetPortListByArea (areaId);
		// If any port in the area is below the new level, the award stays locked; e.g. ports at
		// invest levels 3, 3 and 2 with level 3 return here.
		foreach (SinglePortConfig portCfg in portCfgList) {
			PortInfo portInfo = PortModel.Instance.GetPortInfo (portCfg.id);
			if (portInfo.InvestLevel < level) {
				return;
			}
		}

		areaInfo.investCanAcceptPrestigeLevels.Add (level);
		SetDataModified ();
		DispatchEvent(EAreaModelEvent.AREA_PORT_INVEST_AWARD_CAN_ACCEPT);
	}

}
