using UnityEngine;

/// <summary>
/// A title of TitleConfig as the player stands with it: hasCrown once the reputation reaches it,
/// hasAward once its skill has been claimed.
/// </summary>
public class UserTitleInfo
{
	public int TitleId;
	public string Name;
	public int ReputationNeed;
	public bool hasCrown;
	public bool hasAward;
	public SkillInfo AwardSkillInfo;

	public UserTitleInfo(TitleInfo config, int reputation, bool awarded)
	{
		TitleId = config.titleId;
		Name = Localizatron.Instance.Translate(config.nameKey);
		ReputationNeed = config.value;
		hasCrown = reputation >= config.value;
		hasAward = awarded;
		AwardSkillInfo = ConfigLoader.Instance.SkillConfig.ItemList.Find(skill => skill.skillId == config.awardSkillId);
	}

	public string AwardSkillName
	{
		get { return AwardSkillInfo.Name; }
	}

	public string AwardSkillDesc
	{
		get { return AwardSkillInfo.Desc; }
	}

	public Sprite AwardSkillIcon
	{
		get { return AwardSkillInfo.Sprite; }
	}
}
