/*
 * Builds a lookup from port id to PortPoint out of the loaded item list. It answers single lookups
 * and whether a set of ports all appear. AfterLoad must run before GetPoint or ExistInWorld, since
 * both read only the dictionary.
 */
using System;
using System.Collections.Generic;
using Voyage;
using UnityEngine;

[Serializable]
public class PortPointForWorldConfig : ConfigWithItemList<PortPoint>
{
	private Dictionary<int, PortPoint> m_PointConfig = new Dictionary<int, PortPoint>();

	public override void AfterLoad()
	{
		if (this.ItemList == null || this.ItemList.Count == 0) {
			return;
		}
		using (List<PortPoint>.Enumerator enumerator = this.ItemList.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				PortPoint current = enumerator.Current;
				// Indexer assignment rather than Add: a repeated portId keeps the last row instead
				// of throwing.
				this.m_PointConfig[current.portId] = current;
			}
		}
		Debug.Log("port point for world config load success......");
	}

	public PortPoint GetPoint(int portId)
	{
		// Throws KeyNotFoundException for a port that has no point.
		return this.m_PointConfig[portId];
	}

	public bool ExistInWorld(params int[] ids)
	{
		// Stops at the first missing id; an empty ids array returns true.
		foreach (int portId in ids) {
			if (!this.m_PointConfig.ContainsKey(portId)) {
				return false;
			}
		}
		return true;
	}
}
