/*
 * Serializable row of per-level values; UserLevelConfig indexes rows by level and compares each
 * row's exp against an experience total.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelInfo
{
	public int level;

	public long exp;

	public float tap;

	public float load;

	public int mainShipId;

	public float critical;

	public int shareReward;
}
