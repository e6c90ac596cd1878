/*
 * Rebuilds a statistics list each time the panel is shown. Both containers are emptied, then one
 * item prefab row is instantiated per stat, with a separator line between the progress counts and
 * the lifetime counters. Row titles are localization keys, and main rows get white text and, for
 * amounts, a coin icon. The share button builds a localized title and text from the player's
 * current title and cash and hands them to FBManager.Share.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class StatUI : BaseUI
{
	#region Private Properties
	[SerializeField]
	private Button m_BtnClose;

	[SerializeField]
	private Button m_BtnShare;

	[SerializeField]
	private Transform m_StatItemPrefab;

	[SerializeField]
	private Transform m_StatLinePrefab;

	[SerializeField]
	private RectTransform m_MainStatContent;

	[SerializeField]
	private RectTransform m_SubStatContent;
	#endregion

	#region MonoBehaviour
	void Start ()
	{
		m_BtnClose.onClick.AddListener (() => HideUI ());
		m_BtnShare.onClick.AddListener (OpenShareDailog);
	}
	#endregion

	#region Override BaseUI
	protected override void BeforeShowUI(params object[] args)
	{
		ShowStatInfo ();
	}
	#endregion

	/// <summary>
	/// The formatted cash string is reused in both the title and the content, and the content fills
	/// two placeholders from parallel key and value arrays.
	/// </summary>
	void OpenShareDailog()
	{
		string titleName = UserInfoModel.Instance.GetCurrentTitle ().Name;
		string coin = VoyageTools.GetFormatNum (UserInfoModel.Instance.UserInfo.Cash, false);
		string shareTitle = HESingleton<Localizatron>.Instance.Translate ("share_stat_title", "coin", coin);
		string shareContent = HESingleton<Localizatron>.Instance.Translate ("share_stat_content", new string[]{ "title", "coin" }, new string[]{ titleName, coin });

		FBManager.Instance.Share (shareTitle, shareContent, EShareImageType.Icon, null);
	}

	#region Show Stat Info
	void ShowStatInfo()
	{
		// Clearing before adding keeps rows from piling up across repeated showings.
		VoyageTools.ClearChildrenImmediate (m_MainStatContent);
		VoyageTools.ClearChildrenImmediate (m_SubStatContent);

		ShowMainData ();
		ShowStatData ();
	}

	void ShowMainData()
	{
		UserInfo userInfo = UserInfoModel.Instance.UserInfo;
		UserInfoModel userInfoModel = UserInfoModel.Instance;

		AddItemToMain ("stats_level", string.Format ("{0}", userInfo.Level));
		// Shows the experience still missing for the next level, not the experience earned so far.
		AddItemToMain ("stats_exp", VoyageTools.GetFormatNum (userInfoModel.Upgrade2NextLevelLackExp(), false), true);
		// The "current cash" row is filled from HistoryCash.
		AddItemToMain ("stats_current_cash", VoyageTools.GetFormatNum (userInfo.HistoryCash, false), true);
		AddItemToMain ("stats_prestige", userInfo.Reputation.ToString ());
		AddItemToMain ("stats_title", UserInfoModel.Instance.GetCurrentTitle ().Name);
	}

	void ShowStatData()
	{
		MainShipInfo mainShipInfo = MainShipModel.Instance.MainShipInfo;
		ShipModel shipModel = ShipModel.Instance;
		SailorModel sailorModel = SailorModel.Instance;
		PortModel portModel = PortModel.Instance;
		UserInfo userInfo = UserInfoModel.Instance.UserInfo;

		// Earning speeds are suffixed with "/s". The rows after this show "done/total" pairs.
		AddItemToSub ("stats_all_profit", VoyageTools.GetFormatNum (shipModel.GetAllShipEarnSpeed(), false) + "/s");
		AddItemToSub ("stats_mainship_profit", VoyageTools.GetFormatNum (mainShipInfo.EarnSpeed, false) + "/s");
		AddItemToSub ("stats_has_ship_num", string.Format("{0}/{1}", shipModel.CurrentUnlockedShipNum(), shipModel.TotalShipNum()));
		AddItemToSub ("stats_visited_port", string.Format("{0}/{1}", portModel.CurrentReachedPortNum(), portModel.TotalPortNum()));
		AddItemToSub ("stats_explore_treasure_num", string.Format("{0}/{1}", portModel.CurrentGotTreasurePortNum(), portModel.TotalPortNum()));
		AddItemToSub ("stats_employ_sailor_num", string.Format("{0}/{1}", sailorModel.EmployedSailorNum(), sailorModel.TotalSailorNum()));
		// Separates the "done/total" rows from the lifetime counters below.
		AddLineToSub ();
		AddItemToSub ("stats_total_tap_times", userInfo.TotalTapTimes.ToString());
		AddItemToSub ("stats_open_box_times", userInfo.TotalOpenBoxCount.ToString());
		AddItemToSub ("stats_open_island_times", userInfo.TotalIslandCount.ToString());
		AddItemToSub ("stats_pirate_attack_times", userInfo.TotalPirateAttackCount.ToString());
		AddItemToSub ("stats_storm_times", userInfo.TotalStormCount.ToString());
	}

	void AddItemToMain(string titleKey, string msg, bool showCoinIcon = false)
	{
		AddItem (m_MainStatContent, titleKey, msg, Color.white, showCoinIcon);
	}

	void AddItemToSub(string titleKey, string msg)
	{
		AddItem (m_SubStatContent, titleKey, msg);
	}

	void AddLineToSub()
	{
		AddLine (m_SubStatContent);
	}

	/// <summary>
	/// default(Color) is transparent black and acts as "keep the prefab colours", so sub rows,
	/// which pass no colour, keep their prefab styling.
	/// </summary>
	void AddItem(RectTransform targetContent, string titleKey, string msg, Color textColor = default(Color), bool showCoinIcon = false)
	{
		Transform item = GameObject.Instantiate (m_StatItemPrefab);
		item.Find ("TextTitle").GetComponent<Text> ().text = HESingleton<Localizatron>.Instance.Translate (titleKey);
		item.Find ("TextData").GetComponent<Text> ().text = msg;
		if (textColor != default(Color)) {
			item.Find ("TextTitle").GetComponent<Text> ().color = textColor;
			item.Find ("TextData").GetComponent<Text> ().color = textColor;
		}

		item.Find ("CoinIcon").gameObject.SetActive (showCoinIcon);
		// Passing false keeps the prefab's local layout values instead of preserving its world
		// position under the new parent.
		item.SetParent (targetContent, false);
	}

	void AddLine(RectTransform targetContent)
	{
		Transform line = GameObject.Instantiate (m_StatLinePrefab);
		line.SetParent (targetContent, false);
	}
	#endregion
}
