/*
 * Keeps the loaded skill list as it is; no index is built.
 */
using System;
using Voyage;
using UnityEngine;

[Serializable]
public class SkillConfig : ConfigWithItemList<SkillInfo>
{
	public override void AfterLoad()
	{
	}
}
