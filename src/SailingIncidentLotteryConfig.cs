/*
 * Sorts lottery rows by ascending priority once they are loaded.
 */
using System;
using Voyage;
using UnityEngine;

[Serializable]
public class SailingIncidentLotteryConfig : ConfigWithItemList<SailingIncidentLotteryInfo>
{
	public override void AfterLoad()
	{
		this.ItemList.Sort();
	}
}
