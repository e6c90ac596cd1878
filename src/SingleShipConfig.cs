/*
 * Ship row whose name and sprites come from its id; upgradePrice and profit stay as raw strings.
 */
using System;
using Voyage;
using UnityEngine;

[Serializable]
public class SingleShipConfig
{
	public int id;

	public int needLevel;

	public long price;

	public int buildTime;

	public string upgradePrice;

	public float speed;

	public int profitIntervalTime;

	public string profit;

	public int isMainShip;

	public int location;

	public bool IsMainShip {
		get {
			// Only exactly 1 marks a main ship.
			return this.isMainShip == 1;
		}
	}

	public string Name {
		get {
			return Localizatron.Instance.Translate("keyShipName_" + this.id);
		}
	}

	public Sprite Sprite {
		get {
			return SpriteCache.Instance.LoadSprite("ICON/Ships/" + this.id);
		}
	}

	public Sprite ThumbnailSprite {
		get {
			return SpriteCache.Instance.LoadSprite("ICON/Ships/Thumbnail/" + this.id);
		}
	}

	public long MaxBanlanceTimesOnce()
	{
		// Seconds in a day divided by the profit interval, then floored, so an interval of 300
		// gives 288. An interval of 0 gives infinity, which Convert.ToInt64 rejects with
		// OverflowException.
		float intervals = 24 * 60 * 60 / ((float)this.profitIntervalTime);
		return Convert.ToInt64(Mathf.Floor(intervals));
	}
}
