/*
 * Skill row whose name and description are translated from the stored keys on every read; its icon
 * loads from ICON/Skill by iconName.
 */
using System;
using UnityEngine;
using Voyage;

[Serializable]
public class SkillInfo
{
	public int skillId;

	public string nameKey;

	public string iconName;

	public ESkillEffectType effect;

	public string param;

	public string effectDesc;

	public string Name
	{
		get
		{
			return Localizatron.Instance.Translate(this.nameKey);
		}
	}

	public string Desc
	{
		get
		{
			return Localizatron.Instance.Translate(this.effectDesc);
		}
	}

	public Sprite Sprite
	{
		get
		{
			return SpriteCache.Instance.LoadSprite("ICON/Skill/" + this.iconName);
		}
	}
}
