/*
 * Indexes rumours by id and maps each goods id to its rumour id. Callers can then go from goods to
 * the rumour, or to the port that holds that rumour. Both dictionaries fill with Add, so a
 * repeated rumour id or goods id throws during AfterLoad.
 */
using System.Collections.Generic;
using Voyage;
using UnityEngine;

public class RumourConfig : ConfigWithItemList<Rumour>
{
	private Dictionary<int, Rumour> m_RumourList = new Dictionary<int, Rumour>();
	private Dictionary<int, int> m_Goods2RumourMap = new Dictionary<int, int>();

	public override void AfterLoad()
	{
		if (this.ItemList == null || this.ItemList.Count == 0) {
			return;
		}
		using (List<Rumour>.Enumerator enumerator = this.ItemList.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				Rumour current = enumerator.Current;
				this.m_RumourList.Add(current.id, current);
				this.m_Goods2RumourMap.Add(current.goodsId, current.id);
			}
		}
		Debug.Log("rumour config load success......");
	}

	public Rumour GetRumourConfig(int rumourId)
	{
		return this.m_RumourList[rumourId];
	}

	public Rumour GetRumourConfigByGoodsId(int goodsId)
	{
		// An unknown goods id throws KeyNotFoundException here, before any rumour lookup.
		int rumourId = this.m_Goods2RumourMap[goodsId];
		return this.m_RumourList[rumourId];
	}

	public SinglePortConfig GetPortConfigByGoodsId(int goodsId)
	{
		int rumourId = this.m_Goods2RumourMap[goodsId];
		// Passes the rumour id to the port config for the port-side lookup.
		return ConfigLoader.Instance.PortConfig.GetPortConfigByRumourId(rumourId);
	}
}
