using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's purse, level, reputation and titles, unlocked functions and tutorial progress.
/// Every cash gain also counts as exp, and the level follows the exp thresholds of
/// UserLevelConfig. The bool flags that some callers pass to the purse methods change no rule.
/// </summary>
public class UserInfoModel : AbstractModel
{
	/// <summary>
	/// The internal title that every player holds; it is not listed and gives no award.
	/// </summary>
	public const int INTERNAL_TITLE_ID = 90001;

	[SerializeField]
	private UserInfo m_UserInfo = new UserInfo();

	public static UserInfoModel Instance
	{
		get
		{
			return GetInstance<UserInfoModel>();
		}
	}

	public UserInfo UserInfo
	{
		get
		{
			return m_UserInfo;
		}
	}

	#region Overrides of AbstractModel
	public override void AfterLoad() {}

	public override void OnApplicationPause(bool paused) {}

	/// <summary>
	/// An expired double income is cleared here too, so ship rows and the sailing screen drop the
	/// effect while the hover bar that also clears it is hidden.
	/// </summary>
	public override void Update()
	{
		if (m_UserInfo.DoubleIncomeDeadline > 0 && !DoubleIncomeEffective())
		{
			SetDoubleIncomeDeadline(0);
		}
	}
	#endregion

	#region Cash, diamonds, exp and level
	public void AddCash(long cash, bool flag = false)
	{
		m_UserInfo.Cash += cash;
		m_UserInfo.HistoryCash += cash;
		m_UserInfo.Exp += cash;
		SetDataModified();
		// The level event goes first, so the level-up window and the tutorial's wait for it are
		// in place before the cash listeners run.
		int level = ConfigLoader.Instance.UserLevelConfig.GetLevelConfigByExp(m_UserInfo.Exp).level;
		if (level > m_UserInfo.Level)
		{
			m_UserInfo.Level = level;
			// The main ship's level is the player's level.
			MainShipModel.Instance.MainShipInfo.Level = level;
			MainShipModel.Instance.SetDataModified();
			DispatchEvent(EUserInfoModelEvent.USER_LEVEL_CHANGED);
		}
		DispatchEvent(EUserInfoModelEvent.USER_CASH_CHANGED);
	}

	/// <summary>
	/// Refuses, returning false, when the cash is short.
	/// </summary>
	public bool SubtractCash(long cash, bool flag = false)
	{
		if (m_UserInfo.Cash < cash)
		{
			return false;
		}
		m_UserInfo.Cash -= cash;
		SetDataModified();
		DispatchEvent(EUserInfoModelEvent.USER_CASH_CHANGED);
		return true;
	}

	/// <summary>
	/// fromBox counts the diamonds in the day's total from boxes and islands.
	/// </summary>
	public void AddDiamonds(long diamonds, bool flag = false, bool fromBox = false)
	{
		m_UserInfo.Diamonds += diamonds;
		if (fromBox)
		{
			m_UserInfo.BoxDiamonds = DiamondGainInBoxToday() + (int)diamonds;
			m_UserInfo.BoxDiamondTime = HEUtils.GetTimeStamp();
		}
		SetDataModified();
		DispatchEvent(EUserInfoModelEvent.USER_DIAMOND_CHANGED);
	}

	/// <summary>
	/// Refuses, returning false, when the diamonds are short.
	/// </summary>
	public bool SubtractDiamonds(long diamonds, DCUseDiamondFrom from, bool flag = false)
	{
		if (m_UserInfo.Diamonds < diamonds)
		{
			return false;
		}
		m_UserInfo.Diamonds -= diamonds;
		SetDataModified();
		DispatchEvent(EUserInfoModelEvent.USER_DIAMOND_CHANGED);
		return true;
	}

	public int DiamondGainInBoxToday()
	{
		return CommonFunc.InSameNaturalDay(m_UserInfo.BoxDiamondTime, HEUtils.GetTimeStamp()) ? m_UserInfo.BoxDiamonds : 0;
	}

	/// <summary>
	/// 0 at the top level, whose threshold is already passed.
	/// </summary>
	public long Upgrade2NextLevelLackExp()
	{
		long exp = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(m_UserInfo.Level).exp;
		return Math.Max(0, exp - m_UserInfo.Exp);
	}

	public void AcceptFBLoginAward(int diamonds)
	{
		if (m_UserInfo.AcceptedLoginFBAward)
		{
			return;
		}
		m_UserInfo.AcceptedLoginFBAward = true;
		AddDiamonds(diamonds);
	}
	#endregion

	#region Double income
	public void SetDoubleIncomeDeadline(long deadline)
	{
		m_UserInfo.DoubleIncomeDeadline = deadline;
		SetDataModified();
		DispatchEvent(EUserInfoModelEvent.DOUBLE_PROFIT_DEADLINE_CHANGED);
	}

	public bool DoubleIncomeEffective()
	{
		return m_UserInfo.DoubleIncomeDeadline > HEUtils.GetTimeStamp();
	}
	#endregion

	#region Reputation, titles and skills
	public void AddReputation(int reputation, bool flag = false)
	{
		m_UserInfo.Reputation += reputation;
		SetDataModified();
	}

	public UserTitleInfo GetTitleInfo(int titleId)
	{
		return NewTitleInfo(GetTitleConfig(titleId));
	}

	/// <summary>
	/// The highest title the reputation reaches.
	/// </summary>
	public UserTitleInfo GetCurrentTitle()
	{
		TitleInfo current = null;
		foreach (TitleInfo title in ConfigLoader.Instance.TitleConfig.ItemList)
		{
			if (title.value <= m_UserInfo.Reputation && (current == null || title.value > current.value))
			{
				current = title;
			}
		}
		return NewTitleInfo(current);
	}

	/// <summary>
	/// The lowest title above the reputation, null when every title is reached.
	/// </summary>
	public UserTitleInfo GetNextTitle()
	{
		TitleInfo next = null;
		foreach (TitleInfo title in ConfigLoader.Instance.TitleConfig.ItemList)
		{
			if (title.value > m_UserInfo.Reputation && (next == null || title.value < next.value))
			{
				next = title;
			}
		}
		return next == null ? null : NewTitleInfo(next);
	}

	/// <summary>
	/// Titles reached whose skill is not claimed yet.
	/// </summary>
	public int GetAwardAbleTitleAmout()
	{
		int amount = 0;
		foreach (TitleInfo title in ConfigLoader.Instance.TitleConfig.ItemList)
		{
			if (title.titleId != INTERNAL_TITLE_ID && title.value <= m_UserInfo.Reputation && !m_UserInfo.AwardedTitles.Contains(title.titleId))
			{
				amount++;
			}
		}
		return amount;
	}

	/// <summary>
	/// Claims the title's skill; a title not reached or already claimed gives nothing.
	/// </summary>
	public void GainTitleAward(int titleId)
	{
		TitleInfo title = GetTitleConfig(titleId);
		if (title.value > m_UserInfo.Reputation || m_UserInfo.AwardedTitles.Contains(titleId))
		{
			return;
		}
		m_UserInfo.AwardedTitles.Add(titleId);
		SetDataModified();
	}

	/// <summary>
	/// A skill is owned through a claimed title that awards it.
	/// </summary>
	public bool HadSkill(int skillId)
	{
		foreach (int titleId in m_UserInfo.AwardedTitles)
		{
			if (GetTitleConfig(titleId).awardSkillId == skillId)
			{
				return true;
			}
		}
		return false;
	}

	public void AcceptAreaExploreAward(int areaId)
	{
		if (m_UserInfo.AcceptedAreaExploreAwards.Contains(areaId))
		{
			return;
		}
		m_UserInfo.AcceptedAreaExploreAwards.Add(areaId);
		SetDataModified();
	}

	public bool AreaExploreAwardAccepted(int areaId)
	{
		return m_UserInfo.AcceptedAreaExploreAwards.Contains(areaId);
	}

	private TitleInfo GetTitleConfig(int titleId)
	{
		return ConfigLoader.Instance.TitleConfig.ItemList.Find(title => title.titleId == titleId);
	}

	private UserTitleInfo NewTitleInfo(TitleInfo title)
	{
		return new UserTitleInfo(title, m_UserInfo.Reputation, m_UserInfo.AwardedTitles.Contains(title.titleId));
	}
	#endregion

	#region Functions and tutorials
	public bool IsFunctionAvailable(EFunction function)
	{
		return m_UserInfo.Functions.Contains(function);
	}

	public void UnlockFunction(params EFunction[] functions)
	{
		bool changed = false;
		foreach (EFunction function in functions)
		{
			if (!m_UserInfo.Functions.Contains(function))
			{
				m_UserInfo.Functions.Add(function);
				changed = true;
			}
		}
		if (changed)
		{
			SetDataModified();
			DispatchEvent(EUserInfoModelEvent.FUNCTIONLIST_CHANGED);
		}
	}

	public void FinishTutorial(string tutorialKey, int step)
	{
		if (!m_UserInfo.FinishedTutorials.Contains(tutorialKey))
		{
			m_UserInfo.FinishedTutorials.Add(tutorialKey);
		}
		m_UserInfo.TutorialStep = Math.Max(m_UserInfo.TutorialStep, step);
		SetDataModified();
	}

	/// <summary>
	/// tutorialKey is the step that was open when the player skipped, or null.
	/// </summary>
	public void SkipTutorial(string tutorialKey)
	{
		m_UserInfo.SkipTutorial = true;
		m_UserInfo.SkippedTutorial = tutorialKey;
		SetDataModified();
	}
	#endregion

	#region Counters
	public void IncTapTimes()
	{
		m_UserInfo.TotalTapTimes++;
		SetDataModified();
	}

	public void IncEventHappenTimes(EEvent eventName)
	{
		switch (eventName)
		{
		case EEvent.GOLD_BOX:
		case EEvent.DIAMOND_BOX:
			m_UserInfo.TotalOpenBoxCount++;
			break;
		case EEvent.DIAMOND_ISLAND:
			m_UserInfo.TotalIslandCount++;
			break;
		case EEvent.PIRATE_ATTACK_EVENT:
			m_UserInfo.TotalPirateAttackCount++;
			break;
		case EEvent.STORM_EVENT:
			m_UserInfo.TotalStormCount++;
			break;
		}
		SetDataModified();
	}
	#endregion
}
