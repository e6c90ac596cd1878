/*
 * Holds one rumour row: three way ids, a goods id, and coin and diamond reward settings, with a
 * random roll for each reward. Way names are translated from a fixed key prefix plus the way id.
 * Each Try method rolls UnityEngine.Random and keeps no state, so the caller passes in the explore
 * count, load or diamond total.
 */
using System;
using Voyage;
using UnityEngine;

[Serializable]
public class Rumour
{
	public int id;

	public int way1;

	public int way2;

	public int way3;

	public int goodsId;

	public int shareDiamondAward;

	public int times1;

	public float rateBeforeTimes1;

	public int times2;

	public float rateBeforeTimes2;

	public int times3;

	public float rateBeforeTimes3;

	public int baseCoin;

	public int coinRange;

	public int diamondLimit;

	public float diamondRate;

	public float tapProgress;

	public string Way1Name {
		get { 
			return Localizatron.Instance.Translate("keyWayName_" + this.way1);
		}
	}

	public string Way2Name {
		get {
			return Localizatron.Instance.Translate("keyWayName_" + this.way2);
		}
	}

	public string Way3Name {
		get {
			return Localizatron.Instance.Translate("keyWayName_" + this.way3);
		}
	}

	/// <summary>
	/// Returns false at once when the goods were already got; otherwise picks a chance by explore
	/// count. With times1=3, times2=6 and times3=10, exploreTimes 5 uses rateBeforeTimes2, and 11
	/// uses 1, so the roll always succeeds.
	/// </summary>
	public bool TryGetGoods(int exploreTimes, bool hasGot)
	{
		if (hasGot) {
			return false;
		}
		float rate;
		if (exploreTimes <= this.times1) {
			rate = this.rateBeforeTimes1;
		} else if (exploreTimes > this.times1 && exploreTimes <= this.times2) {
			rate = this.rateBeforeTimes2;
		} else if (exploreTimes > this.times2 && exploreTimes <= this.times3) {
			rate = this.rateBeforeTimes3;
		} else {
			rate = 1f;
		}
		// The float Range includes both ends, so a rate of 1 always passes.
		return UnityEngine.Random.Range(0f, 1f) <= rate;
	}

	public int TryGetCoin(float load)
	{
		// The int overload of Range excludes its max, so the offset runs from -coinRange to
		// coinRange-1. With baseCoin 100, coinRange 10, offset -4 and load 1.5, the result is
		// floor(96 × 1.5) = 144.
		return Mathf.FloorToInt((this.baseCoin + UnityEngine.Random.Range(-this.coinRange, this.coinRange)) * load);
	}

	public int TryGetDiamond(int totalDiamonds)
	{
		// Gives at most one diamond per call, and none once totalDiamonds reaches diamondLimit.
		if (totalDiamonds < this.diamondLimit && UnityEngine.Random.Range(0f, 1f) < this.diamondRate) {
			return 1;
		}
		return 0;
	}

	public int GetRandomWay()
	{
		// Integer Range(0, 3) yields 0, 1 or 2 with equal chance, so each way is picked a third of
		// the time.
		switch (UnityEngine.Random.Range(0, 3)) {
			case 0:
				return this.way1;

			case 1:
				return this.way2;

			case 2:
				return this.way3;
		}
		return this.way1;
	}
}
