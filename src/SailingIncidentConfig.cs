/*
 * Indexes incident rows by event so that one row per EEvent can be fetched. AfterLoad clears the
 * dictionary first, so a reload rebuilds it rather than adding to it.
 */
using System;
using System.Collections.Generic;
using Voyage;
using UnityEngine;

[Serializable]
public class SailingIncidentConfig : ConfigWithItemList<SailingIncidentInfo>
{
	private Dictionary<EEvent, SailingIncidentInfo> m_Dict = new Dictionary<EEvent, SailingIncidentInfo>();

	public override void AfterLoad()
	{
		this.m_Dict.Clear();
		if (this.ItemList == null || this.ItemList.Count == 0) {
			return;
		}
		for (int i = 0; i < this.ItemList.Count; i++) {
			SailingIncidentInfo sailingIncidentInfo = this.ItemList[i];
			// Only the first row for an event is kept; later duplicates are skipped without error.
			if (!this.m_Dict.ContainsKey(sailingIncidentInfo.eventName)) {
				this.m_Dict.Add(sailingIncidentInfo.eventName, sailingIncidentInfo);
			}
		}
		Debug.Log("sailing incident config load success......");
	}

	public SailingIncidentInfo GetConfigByEEvent(EEvent e)
	{
		SailingIncidentInfo result;
		// An unknown event leaves result null, and null is returned.
		this.m_Dict.TryGetValue(e, out result);
		return result;
	}
}
