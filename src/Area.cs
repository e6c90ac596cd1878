using System;
using System.Collections.Generic;

/// <summary>
/// A sea area. investLevelPrestigeAward holds "level:prestige" pairs, e.g. "1:10,2:20": the
/// prestige paid once every port of the area reaches that invest level.
/// </summary>
[Serializable]
public class Area
{
	public int areaId;

	public int orderId;

	public int exploreCompletePrestigeAward;

	public string investLevelPrestigeAward;

	private Dictionary<int, int> m_InvestLevelPrestigeAward = new Dictionary<int, int>();

	public string Name {
		get {
			return Localizatron.Instance.Translate("keyAreaName_" + this.areaId);
		}
	}

	public Dictionary<int, int> InvestLevelPrestigeAward {
		get {
			return this.m_InvestLevelPrestigeAward;
		}
	}

	public void Parse()
	{
		foreach (string pair in this.investLevelPrestigeAward.Split(',')) {
			string[] levelAndAward = pair.Split(':');
			this.m_InvestLevelPrestigeAward.Add(int.Parse(levelAndAward[0]), int.Parse(levelAndAward[1]));
		}
	}

	public int GetTotalPrestigeAwardNumForInvest()
	{
		int total = 0;
		foreach (int award in this.m_InvestLevelPrestigeAward.Values) {
			total += award;
		}
		return total;
	}
}
