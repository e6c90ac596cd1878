/*
 * Title row with a typed Clone; the copy is shallow, and every field is an int or a string.
 */
using System;
using Voyage;
using UnityEngine;

[Serializable]
public class TitleInfo : ICloneable
{
	public int titleId;

	public int value;

	public string nameKey;

	public string iconName;

	public int awardSkillId;

	object ICloneable.Clone()
	{
		return this.Clone();
	}

	public TitleInfo Clone()
	{
		return (TitleInfo)base.MemberwiseClone();
	}
}
