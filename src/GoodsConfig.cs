using System;
using System.Collections.Generic;

/// <summary>
/// Indexes goods by id; an unknown id throws.
/// </summary>
[Serializable]
public class GoodsConfig : ConfigWithItemList<Goods>
{
	private Dictionary<int, Goods> m_GoodsList = new Dictionary<int, Goods>();

	public override void AfterLoad()
	{
		foreach (Goods goods in this.ItemList) {
			this.m_GoodsList.Add(goods.id, goods);
		}
	}

	public Goods GetGoodsConfig(int goodsId)
	{
		return this.m_GoodsList[goodsId];
	}
}
