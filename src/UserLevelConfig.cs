/*
 * Indexes level rows by level, tracks the highest level, and maps an experience total to a level
 * row. GetLevelConfigByExp reads every level from 1 to MaxLevel in turn, so levels must have no
 * gaps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserLevelConfig : ConfigWithItemList<LevelInfo>
{
	private int m_MaxLevel;

	private Dictionary<int, LevelInfo> m_LevelConfig = new Dictionary<int, LevelInfo>();

	public int MaxLevel {
		get {
			return this.m_MaxLevel;
		}
	}

	public override void AfterLoad()
	{
		if (this.ItemList == null || this.ItemList.Count == 0) {
			return;
		}
		using (List<LevelInfo>.Enumerator enumerator = this.ItemList.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				LevelInfo current = enumerator.Current;
				int level = current.level;
				this.m_LevelConfig.Add(level, current);
				// Keeps the largest level seen, whatever the row order.
				this.m_MaxLevel = ((this.m_MaxLevel >= level) ? this.m_MaxLevel : level);
			}
		}
		Debug.Log("user level config load success......");
	}

	public LevelInfo GetLevelConfig(int level)
	{
		return this.m_LevelConfig[level];
	}

	public LevelInfo GetLevelConfigByExp(long exp)
	{
		// Returns the first level whose exp exceeds the given exp. With rows 1:100, 2:300 and
		// 3:600, exp 250 gives level 2, and 600 or more falls through to level 3.
		for (int i = 1; i <= this.m_MaxLevel; i++) {
			if (exp < this.m_LevelConfig[i].exp) {
				return this.m_LevelConfig[i];
			}
		}
		return this.m_LevelConfig[this.m_MaxLevel];
	}

	public long GetMaxExp()
	{
		return this.m_LevelConfig[this.m_MaxLevel].exp;
	}

	public int MainShipId {
		get {
			// Reads the current user's level on each access.
			int level = UserInfoModel.Instance.UserInfo.Level;
			return this.GetLevelConfig(level).mainShipId;
		}
	}

	public long GetMainShipEarnSpeedByLevel(int level)
	{
		float load = this.GetLevelConfig(level).load;
		int mainShipId = this.GetLevelConfig(level).mainShipId;
		float speed = ConfigLoader.Instance.ShipConfig.GetShipConfig(mainShipId).speed;
		// Convert.ToInt64 rounds to the nearest whole number, with ties to even, so load 1.5 ×
		// speed 3 = 4.5 gives 4.
		return Convert.ToInt64(load * speed);
	}
}
