/*
 * Turns the player's owned skills into gameplay values, falling back to a default whenever a skill
 * is missing from the config or not owned. SkillByEffect finds the skill config entry for an
 * effect type, wraps it in a UserSkill, and caches it. Each getter reads that wrapper's parsed
 * parameter. Daily-limited perks keep their last-use timestamps and remaining counts in
 * UserSkillData on the user info. The check methods (GetDailyDiamondRewards,
 * CanMermaidEffectWithoutVideo, CanRefreshTaskFree) only read that state. Their consuming partners
 * (GainDailyDiamond, UseMermaidNoVideo, UseTaskRefreshFree) change it and flag the user model as
 * modified.
 */
using System;
using System.Collections.Generic;

public class SkillManager : HESingleton<SkillManager>
{
	/// <summary>
	/// Cache filled by SkillByEffect on first lookup and never cleared; effect types with no config
	/// entry are not stored, so they are looked up again on every call.
	/// </summary>
	private Dictionary<ESkillEffectType, UserSkill> m_Dict = new Dictionary<ESkillEffectType, UserSkill>();

	public int GetDailyDiamondRewards()
	{
		long timeStamp = HEUtils.GetTimeStamp(false);
		// Returns 0 unless the current time is later than the last award and not in the same
		// natural day. For example, a claim made earlier today yields 0 until the day changes.
		if (timeStamp <= UserSkillData.lastDiamondDailyAwardTime || CommonFunc.InSameNaturalDay(UserSkillData.lastDiamondDailyAwardTime, timeStamp))
		{
			return 0;
		}
		UserSkill skill = SkillByEffect(ESkillEffectType.DIAMOND_DAILY);
		if (skill == null || !skill.available)
		{
			return 0;
		}
		// The UserSkill constructor stores an int for DIAMOND_DAILY, so this unboxing cast matches
		// the stored type.
		return (int)skill.GetParam(0);
	}

	public void GainDailyDiamond()
	{
		// Stamping the current time is what makes GetDailyDiamondRewards return 0 for the rest of
		// the day; this method does not check the skill itself.
		UserSkillData.lastDiamondDailyAwardTime = HEUtils.GetTimeStamp(false);
		UserInfoModel.Instance.SetDataModified();
	}

	public int GetDoubleIncomeSeconds()
	{
		UserSkill skill = SkillByEffect(ESkillEffectType.DOUBLE_INCOME_TIME);
		if (skill == null || !skill.available)
		{
			return Const.DOUBLE_INCOME_CONTINUE_SECONDS;
		}
		// The parameter is read as hours and converted to seconds, e.g. a param of 2 gives 2 * 60
		// * 60 = 7200.
		return (int)skill.GetParam(0) * 60 * 60;
	}

	public float GetInvestCDPlus()
	{
		UserSkill skill = SkillByEffect(ESkillEffectType.INVESTMENG_CD_TIME);
		if (skill == null || !skill.available)
		{
			return 1f;
		}
		return (float)skill.GetParam(0);
	}

	public bool CanMermaidEffectWithoutVideo()
	{
		UserSkill skill = SkillByEffect(ESkillEffectType.MERMAID_NOVIDEO);
		if (skill == null || !skill.available)
		{
			return false;
		}
		// A count left over from today's refill takes precedence over the day check.
		if (UserSkillData.mermaidNoVideoAmount > 0)
		{
			return true;
		}
		long timeStamp = HEUtils.GetTimeStamp(false);
		// On a new day the stored count may still be 0, but this returns true because
		// UseMermaidNoVideo refills the count on the first use of that day.
		if (timeStamp > UserSkillData.lastMermaidNoVideoTime && !CommonFunc.InSameNaturalDay(UserSkillData.lastMermaidNoVideoTime, timeStamp) && (int)skill.GetParam(0) > 0)
		{
			return true;
		}
		return false;
	}

	public void UseMermaidNoVideo()
	{
		long timeStamp = HEUtils.GetTimeStamp(false);
		// The first use in a new day refills the count from the skill param and then decrements
		// it. With a param of 3, the first use leaves 2 and two more uses that day leave 0. The
		// timestamp moves to now on every call.
		if (timeStamp > UserSkillData.lastMermaidNoVideoTime && !CommonFunc.InSameNaturalDay(UserSkillData.lastMermaidNoVideoTime, timeStamp))
		{
			UserSkill skill = SkillByEffect(ESkillEffectType.MERMAID_NOVIDEO);
			UserSkillData.mermaidNoVideoAmount = (int)skill.GetParam(0);
		}
		UserSkillData.mermaidNoVideoAmount--;
		UserSkillData.lastMermaidNoVideoTime = timeStamp;
		UserInfoModel.Instance.SetDataModified();
	}

	public bool IsRouteRefreshFree()
	{
		UserSkill skill = SkillByEffect(ESkillEffectType.ROUTE_FREE_REFRESH_FOREVER);
		if (skill == null || !skill.available)
		{
			return false;
		}
		return true;
	}

	public int GetPirateHurt()
	{
		UserSkill skill = SkillByEffect(ESkillEffectType.PIRATES_ATTACK_POWER);
		if (skill == null || !skill.available)
		{
			return 1;
		}
		return (int)skill.GetParam(0);
	}

	public float GetDashPlus()
	{
		UserSkill skill = SkillByEffect(ESkillEffectType.DASH_VALUE);
		if (skill == null || !skill.available)
		{
			return Const.DASH_TAP_POWER_TIMES;
		}
		return (float)skill.GetParam(0);
	}

	public float GetSpeedUpPlus()
	{
		UserSkill skill = SkillByEffect(ESkillEffectType.SPEEDUP_VALUE);
		if (skill == null || !skill.available)
		{
			return 1f;
		}
		return (float)skill.GetParam(0);
	}

	public bool ShowTreasureLocation()
	{
		UserSkill skill = SkillByEffect(ESkillEffectType.TREASURE_LOCATION);
		if (skill == null || !skill.available)
		{
			return false;
		}
		return true;
	}

	public float GetExploreTapProgress()
	{
		UserSkill skill = SkillByEffect(ESkillEffectType.EXPLORE_TAP);
		if (skill == null || !skill.available)
		{
			return 1f;
		}
		return (float)skill.GetParam(0);
	}

	public bool CanRefreshTaskFree()
	{
		UserSkill skill = SkillByEffect(ESkillEffectType.TASK_FREE_REFRESH);
		if (skill == null || !skill.available)
		{
			return false;
		}
		if (UserSkillData.taskFreeRefreshAmount > 0)
		{
			return true;
		}
		long timeStamp = HEUtils.GetTimeStamp(false);
		// Same daily rule as the mermaid perk: true while uses remain today, or on a new day when
		// the skill grants at least one.
		if (timeStamp > UserSkillData.lastTaskFreeRefreshTime && !CommonFunc.InSameNaturalDay(UserSkillData.lastTaskFreeRefreshTime, timeStamp) && (int)skill.GetParam(0) > 0)
		{
			return true;
		}
		return false;
	}

	public void UseTaskRefreshFree()
	{
		long timeStamp = HEUtils.GetTimeStamp(false);
		if (timeStamp > UserSkillData.lastTaskFreeRefreshTime && !CommonFunc.InSameNaturalDay(UserSkillData.lastTaskFreeRefreshTime, timeStamp))
		{
			UserSkill skill = SkillByEffect(ESkillEffectType.TASK_FREE_REFRESH);
			UserSkillData.taskFreeRefreshAmount = (int)skill.GetParam(0);
		}
		UserSkillData.taskFreeRefreshAmount--;
		// The last-refresh time only advances while the count stays at zero or above.
		if (UserSkillData.taskFreeRefreshAmount >= 0)
		{
			UserSkillData.lastTaskFreeRefreshTime = timeStamp;
		}
		UserInfoModel.Instance.SetDataModified();
	}

	/// <summary>
	/// Creates the record on first access, so every method here reads and writes the same object
	/// held by the user info.
	/// </summary>
	private UserSkillData UserSkillData
	{
		get
		{
			if (UserInfoModel.Instance.UserInfo.UserSkillData == null)
			{
				UserInfoModel.Instance.UserInfo.UserSkillData = new UserSkillData();
			}
			return UserInfoModel.Instance.UserInfo.UserSkillData;
		}
	}

	/// <summary>
	/// Resolution order: cached wrapper first, then null if no skill config is loaded, then a
	/// linear scan of the config list that takes the first entry with a matching effect.
	/// </summary>
	public UserSkill SkillByEffect(ESkillEffectType effectType)
	{
		if (m_Dict.ContainsKey(effectType))
		{
			return m_Dict[effectType];
		}
		if (ConfigLoader.Instance.SkillConfig == null)
		{
			return null;
		}
		UserSkill userSkill = null;
		for (int i = 0; i < ConfigLoader.Instance.SkillConfig.ItemList.Count; i++)
		{
			if (ConfigLoader.Instance.SkillConfig.ItemList[i].effect == effectType)
			{
				userSkill = new UserSkill(ConfigLoader.Instance.SkillConfig.ItemList[i]);
				break;
			}
		}
		if (userSkill == null)
		{
			return null;
		}
		m_Dict.Add(effectType, userSkill);
		return userSkill;
	}
}
/// <summary>
/// Wraps one skill config entry. Its availability is asked of UserInfoModel on every read, so
/// gaining a skill takes effect without rebuilding the wrapper.
/// </summary>
public class UserSkill
{
	private SkillInfo m_config;

	private object[] m_Param;

	public bool available
	{
		get
		{
			return UserInfoModel.Instance.HadSkill(m_config.skillId);
		}
	}

	public SkillInfo Config
	{
		get
		{
			return m_config;
		}
	}

	public UserSkill(SkillInfo config)
	{
		m_config = config;
		// Each listed effect type gets one parsed parameter, either int or float by group. A
		// failed TryParse leaves 0. Effect types not listed, such as the route-refresh and
		// treasure-location ones, leave m_Param unset; those skills are only checked for
		// availability.
		switch (config.effect)
		{
		case ESkillEffectType.TASK_FREE_REFRESH:
		case ESkillEffectType.MERMAID_NOVIDEO:
		case ESkillEffectType.DOUBLE_INCOME_TIME:
		case ESkillEffectType.PIRATES_ATTACK_POWER:
		case ESkillEffectType.DIAMOND_DAILY:
		{
			int intParam = 0;
			int.TryParse(config.param, out intParam);
			m_Param = new object[1]
			{
				intParam
			};
			break;
		}
		case ESkillEffectType.EXPLORE_TAP:
		case ESkillEffectType.SPEEDUP_VALUE:
		case ESkillEffectType.DASH_VALUE:
		case ESkillEffectType.INVESTMENG_CD_TIME:
		{
			float floatParam = 0f;
			float.TryParse(config.param, out floatParam);
			m_Param = new object[1]
			{
				floatParam
			};
			break;
		}
		}
	}

	/// <summary>
	/// An out-of-range index falls back to 0, so GetParam(5) on a one-element array returns the
	/// first parameter.
	/// </summary>
	public object GetParam(int index = 0)
	{
		if (index < 0 || index >= m_Param.Length)
		{
			index = 0;
		}
		return m_Param[index];
	}
}
/// <summary>
/// Persisted per-user state for the daily skill perks: last-use timestamps paired with remaining
/// counts.
/// </summary>
[Serializable]
public class UserSkillData
{
	public long lastDiamondDailyAwardTime;

	public long lastMermaidNoVideoTime;

	public int mermaidNoVideoAmount;

	public long lastTaskFreeRefreshTime;

	public int taskFreeRefreshAmount;
}
