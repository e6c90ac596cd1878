/*
 * Port row whose display name and icon both come from its id: a localization key and a sprite path
 * under ICON/Ports.
 */
using System;
using Voyage;
using UnityEngine;

[Serializable]
public class SinglePortConfig
{
	public int id;

	public int area;

	public int rumourId;

	public int limitLevel;

	public int specialtyId;

	public int unlockMapShadow;

	public string Name {
		get {
			return Localizatron.Instance.Translate("keyPortName_" + this.id);
		}
	}

	public Sprite Sprite {
		get {
			return SpriteCache.Instance.LoadSprite("ICON/Ports/" + id);
		}
	}
}
