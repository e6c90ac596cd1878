/// <summary>
/// Stored as numbers in GuideConfig.json.
/// </summary>
public enum GuideConditionType
{
	/// <summary>
	/// Each member's number is its stored value, so changing one misreads guides already written in
	/// the config.
	/// </summary>
	UserLevel = 0,
	ShipLevel = 1,
	BuildShip = 2,
	HaveShip = 3,
	ArrivedPort = 4,
	HaveStarPort = 5,
	InvestPort = 6,
	InvestStarPort = 7,
	InvestLvGreaterThan = 8,
	FindTreature = 9,
	HiredNPC = 10,
	CompleteSail = 11,
	GainAreaPrestigeAward = 12,
	HaveSkill = 13,
	CompleteTask = 14,
	GuideComplete = 15
}
