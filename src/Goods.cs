using System;
using UnityEngine;

/// <summary>
/// A treasure found by exploring a port; category picks its type text.
/// </summary>
[Serializable]
public class Goods
{
	public int id;

	public int category;

	public string Name {
		get {
			return Localizatron.Instance.Translate("keyGoodsName_" + this.id);
		}
	}

	public Sprite Sprite {
		get {
			return SpriteCache.Instance.LoadSprite("ICON/Goods/" + this.id);
		}
	}
}
