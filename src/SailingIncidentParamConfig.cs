/*
 * Holds fixed tuning values for storm, pirate, treasure box and island incidents, which callers
 * read straight from the fields; AfterLoad has no list to index.
 */
using System;
using Voyage;
using UnityEngine;

[Serializable]
public class SailingIncidentParamConfig : BaseConfig
{
	public int stormTime;

	public float stormFingerTime;

	public int stormFingerLineCount;

	public int pirateOriginBlood;

	public int pirateMaxBlood;

	public int pirateBloodStep;

	public int goldBoxMinProfit;

	public int goldBoxMaxProfit;

	public int diamondBoxMinProfit;

	public int diamondBoxMaxProfit;

	public int goldIslandMinProfit;

	public int goldIslandMaxProfit;

	public int diamondIslandProfit;

	public override void AfterLoad()
	{
	}
}
