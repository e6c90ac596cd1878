using System;
using System.Collections.Generic;

/// <summary>
/// Indexes sailors by id (an unknown id throws). A ship without a sailor in a role, or goods that
/// no sailor needs, give null.
/// </summary>
[Serializable]
public class NpcConfig : ConfigWithItemList<NPC>
{
	private Dictionary<int, NPC> m_NpcList = new Dictionary<int, NPC>();

	public override void AfterLoad()
	{
		foreach (NPC npc in this.ItemList) {
			npc.Parse();
			this.m_NpcList.Add(npc.id, npc);
		}
	}

	public NPC GetNPCConfig(int npcId)
	{
		return this.m_NpcList[npcId];
	}

	public NPC GetNpcByGoodsId(int goodsId)
	{
		return this.ItemList.Find(npc => npc.AfterParseDependentGoods.Contains(goodsId));
	}

	public NPC GetShipCaptainOrFirstmate(int shipId, ESailorRole role)
	{
		return this.ItemList.Find(npc => npc.ownerShip == shipId && npc.role == role);
	}

	public NPC GetShipCaptainConfig(int shipId)
	{
		return this.GetShipCaptainOrFirstmate(shipId, ESailorRole.CAPTAIN);
	}

	public NPC GetShipFirstmateConfig(int shipId)
	{
		return this.GetShipCaptainOrFirstmate(shipId, ESailorRole.FIRST_MATE);
	}
}
