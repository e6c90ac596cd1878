/*
 * Parses four "level:value" strings into one InvestLevelInfo per investment level of a specialty.
 * Parse must run once before any level lookup, and SpecialityConfig calls it while loading.
 * Lookups are keyed by level, from 1 to maxInvestTimes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Voyage;

[Serializable]
public class Speciality
{
	/// <summary>
	/// Read-only cost, cost type, effect and cooldown for one investment level.
	/// </summary>
	public class InvestLevelInfo
	{
		private int m_Level;

		private ECostType m_CostType;

		private long m_Cost;

		private int m_Effect;

		private int m_CD;

		public int Level {
			get {
				return this.m_Level;
			}
		}

		public ECostType CostType {
			get {
				return this.m_CostType;
			}
		}

		public long Cost {
			get {
				return this.m_Cost;
			}
		}

		public int Effect {
			get {
				return this.m_Effect;
			}
		}

		public int CD {
			get {
				// Scales the stored cooldown by the skill factor and floors it, so 600 with a
				// factor of 0.5 gives 300. The factor is read on every access, so skill changes
				// apply without reparsing.
				return Mathf.FloorToInt(this.m_CD * SkillManager.Instance.GetInvestCDPlus());
			}
		}

		public InvestLevelInfo(int level, ECostType type, long cost, int cd, int effect)
		{
			this.m_Level = level;
			this.m_CD = cd;
			this.m_Effect = effect;
			this.m_Cost = cost;
			this.m_CostType = type;
		}
	}

	public int specialtyId;

	public int maxInvestTimes;

	public string investType;

	public string investCost;

	public string investEffect;

	public string investCD;

	private Dictionary<int, Speciality.InvestLevelInfo> m_DetailsInfo = new Dictionary<int, Speciality.InvestLevelInfo>();

	public string Name {
		get { 
			return Localizatron.Instance.Translate("keySpecialtyName_" + this.specialtyId);
		}
	}

	public void Parse()
	{
		// A second call adds the same level keys again and throws.
		for (int i = 1; i <= this.maxInvestTimes; i++) {
			// Matches the digits right after "i:", so for i = 2 the string "1:100,2:250" yields
			// "250". A level missing from a string gives an empty match, and the Parse calls below
			// then throw FormatException.
			string pattern = string.Format("(?<=,?{0}:)(?<tag>\\d*)(?=,?)", i);
			long cost = long.Parse(Regex.Match(this.investCost, pattern).Value);
			int effect = int.Parse(Regex.Match(this.investEffect, pattern).Value);
			int cd = int.Parse(Regex.Match(this.investCD, pattern).Value);
			int costType = int.Parse(Regex.Match(this.investType, pattern).Value);
			Speciality.InvestLevelInfo levelInfo = new Speciality.InvestLevelInfo(i, (ECostType)costType, cost, cd, effect);
			this.m_DetailsInfo.Add(i, levelInfo);
		}
	}

	public int InvestMaxTimes {
		get {
			return this.maxInvestTimes;
		}
	}

	public int MaxEffect {
		get {
			// Reads the top level's effect; when maxInvestTimes is 0 there is no entry and this
			// throws.
			return this.m_DetailsInfo[this.maxInvestTimes].Effect;
		}
	}

	public double GetInvestCost(int level)
	{
		// An unknown level, such as one past the max, costs 0 instead of throwing.
		if (!this.m_DetailsInfo.ContainsKey(level)) {
			return 0.0;
		}
		return this.m_DetailsInfo[level].Cost;
	}

	public ECostType GetInvestCostType(int level)
	{
		if (!this.m_DetailsInfo.ContainsKey(level)) {
			return ECostType.UNKNOWN;
		}
		return this.m_DetailsInfo[level].CostType;
	}

	public int GetInvestEffect(int level)
	{
		// Level 0 means nothing is invested, so there is no effect; any other missing level throws
		// KeyNotFoundException.
		if (level == 0) {
			return 0;
		}
		return this.m_DetailsInfo[level].Effect;
	}

	public Speciality.InvestLevelInfo GetSpecialtyInfoByLevel(int level)
	{
		if (!this.m_DetailsInfo.ContainsKey(level)) {
			return null;
		}
		return this.m_DetailsInfo[level];
	}

	public Sprite Sprite {
		get {
			return SpriteCache.Instance.LoadSprite("ICON/Speciality/" + this.specialtyId);
		}
	}
}
