using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A captain or first mate of a fleet ship. dependentGoods lists the treasures that unlock the
/// sailor, e.g. "302,303"; inviteFriend 1 adds a friend's help (or diamondUnlockCost diamonds).
/// </summary>
[Serializable]
public class NPC
{
	public int id;

	public int ownerShip;

	public ESailorRole role;

	public int isMale;

	public string dependentGoods;

	public int inviteFriend;

	public int diamondUnlockCost;

	private List<int> m_AfterParseDependentGoods = new List<int>();

	public string Name {
		get {
			return Localizatron.Instance.Translate("keyNPCName_" + this.id);
		}
	}

	public string RoleDescription {
		get {
			return Localizatron.Instance.Translate(this.role == ESailorRole.CAPTAIN ? "keyNPCRole_captain" : "keyNPCRole_firstmate");
		}
	}

	public bool IsMale {
		get {
			return this.isMale == 1;
		}
	}

	public Sprite Sprite {
		get {
			return SpriteCache.Instance.LoadSprite("ICON/NPC/" + this.id);
		}
	}

	public List<int> AfterParseDependentGoods {
		get {
			return this.m_AfterParseDependentGoods;
		}
	}

	public void Parse()
	{
		if (!string.IsNullOrEmpty(this.dependentGoods)) {
			this.m_AfterParseDependentGoods = new List<int>(Array.ConvertAll(this.dependentGoods.Split(','), int.Parse));
		}
	}
}
