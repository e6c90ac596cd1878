using System;
using System.Collections.Generic;

/// <summary>
/// The player's saved state. A new game starts at level 1 with no cash and a few diamonds, enough
/// to finish the first ship build that the tutorial points at.
/// </summary>
[Serializable]
public class UserInfo
{
	public int Level = 1;
	public long Exp;
	public long Cash;
	public long HistoryCash;
	public long Diamonds = 50;
	public int Reputation;

	/// <summary>
	/// ms; 0 when no double income was bought or it has run out.
	/// </summary>
	public long DoubleIncomeDeadline;

	public bool AcceptedLoginFBAward;
	public bool SkipTutorial;
	public string SkippedTutorial;
	public int TutorialStep;
	public List<string> FinishedTutorials = new List<string>();
	public List<EFunction> Functions = new List<EFunction>();
	public List<int> AwardedTitles = new List<int>();
	public List<int> AcceptedAreaExploreAwards = new List<int>();
	public UserSkillData UserSkillData;

	/// <summary>
	/// Diamonds from boxes and islands on the day of BoxDiamondTime (ms).
	/// </summary>
	public int BoxDiamonds;
	public long BoxDiamondTime;

	public int MainShipRaceSailCount;
	public int MainShipTradeSailCount;
	public int TotalTapTimes;
	public int TotalOpenBoxCount;
	public int TotalIslandCount;
	public int TotalPirateAttackCount;
	public int TotalStormCount;
}
