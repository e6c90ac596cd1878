/*
 * Indexes ship rows by id and counts the rows that are not main ships. AfterLoad returns early on
 * a null or empty list, which leaves the count at its prior value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShipConfig : ConfigWithItemList<SingleShipConfig>
{
	private int m_subShipNum;

	private Dictionary<int, SingleShipConfig> m_ShipList = new Dictionary<int, SingleShipConfig>();

	public int SubShipNum {
		get {
			return this.m_subShipNum;
		}
	}

	public override void AfterLoad()
	{
		if (this.ItemList == null || this.ItemList.Count == 0) {
			return;
		}
		this.m_subShipNum = 0;
		using (List<SingleShipConfig>.Enumerator enumerator = this.ItemList.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				SingleShipConfig current = enumerator.Current;
				// Add throws on a repeated ship id.
				this.m_ShipList.Add(current.id, current);
				// Any isMainShip value other than 1 counts as a sub ship.
				if (!current.IsMainShip) {
					this.m_subShipNum++;
				}
			}
		}
		Debug.Log("ship config load success......");
	}

	public SingleShipConfig GetShipConfig(int shipId)
	{
		return this.m_ShipList[shipId];
	}

	public Sprite GetShipSprite(int shipId)
	{
		// An unknown id throws KeyNotFoundException before any sprite is loaded.
		return this.GetShipConfig(shipId).Sprite;
	}
}
