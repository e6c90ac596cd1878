/*
 * Drives the speciality investment panel for the port where the main ship currently is.
 * BeforeShowUI resolves that port and its speciality config, then shows the investment offer, the
 * running countdown or the max-level summary from the port's invest level and end time. The invest
 * button charges coins or diamonds and asks PortModel to start the investment. While m_Investing
 * is set, LateUpdate advances a progress bar until the end time is zero or past, and
 * InvestComplete then redraws the panels. Pressing on the event trigger shows a tip object, and
 * releasing or leaving hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpecialityUI : BaseUI
{

	#region Private Properties

	[SerializeField]
	private Button m_BtnClose;

	[SerializeField]
	private Button m_BtnInvest;

	[SerializeField]
	private ParticleSystem m_InvestParticle;

	[SerializeField]
	private RectTransform m_SpecialityInfoContent;

	[SerializeField]
	private RectTransform m_CanInvestContent;

	[SerializeField]
	private RectTransform m_CantInvestContent;

	[SerializeField]
	private RectTransform m_InvestCountdownContent;

	[SerializeField]
	private Sprite m_CoinSprite;

	[SerializeField]
	private Sprite m_DiamondSprite;

	[SerializeField]
	private EventTrigger m_EventTrigger;

	[SerializeField]
	private GameObject m_ObjTip;

	/// <summary>
	/// Set in BeforeShowUI and read by every Show method and by InvestCountdown, so none of them
	/// may run before the panel has been shown once.
	/// </summary>
	private PortInfo m_CurrentPortInfo;
	private Speciality m_Speciality;
	/// <summary>
	/// Gates the per-frame countdown. ShowInvestCountdownContent and Invest set it, and only
	/// InvestComplete clears it.
	/// </summary>
	private bool m_Investing;
	#endregion

	#region MonoBehaviour
	/// <summary>
	/// Adds three entries to the trigger's existing list, so the tip stays visible only while a
	/// pointer is held down over the area.
	/// </summary>
	void Awake()
	{
		EventTrigger.TriggerEvent downEvt = new EventTrigger.TriggerEvent ();
		downEvt.AddListener (OnFingerDown);
		EventTrigger.TriggerEvent upEvt = new EventTrigger.TriggerEvent ();
		upEvt.AddListener (OnFingerUp);
		EventTrigger.TriggerEvent outEvt = new EventTrigger.TriggerEvent ();
		outEvt.AddListener (OnFingerOut);

		m_EventTrigger.triggers.Add (new EventTrigger.Entry () { callback = downEvt, eventID = EventTriggerType.PointerDown });
		m_EventTrigger.triggers.Add (new EventTrigger.Entry () { callback = upEvt, eventID = EventTriggerType.PointerUp });
		m_EventTrigger.triggers.Add (new EventTrigger.Entry () { callback = outEvt, eventID = EventTriggerType.PointerExit });
	}

	void Start ()
	{
		m_BtnClose.onClick.AddListener (() => HideUI ());
		m_BtnInvest.onClick.AddListener (() => Invest ());
	}

	void OnFingerDown (BaseEventData evtData)
	{
		m_ObjTip.SetActive (true);
	}

	void OnFingerUp (BaseEventData evtData)
	{
		m_ObjTip.SetActive (false);
	}

	void OnFingerOut (BaseEventData evtData)
	{
		m_ObjTip.SetActive (false);
	}

	/// <summary>
	/// Called every frame, but InvestCountdown returns at once unless an investment is running.
	/// </summary>
	void LateUpdate ()
	{
		InvestCountdown ();
	}
	#endregion

	#region Override BaseUI
	/// <summary>
	/// The lookup chain is main ship, current port, port config, speciality id, speciality config.
	/// The four Show calls that follow depend on both fields set here.
	/// </summary>
	protected override void BeforeShowUI(params object[] args)
	{
		MainShipInfo mainShipInfo = MainShipModel.Instance.MainShipInfo;
		m_CurrentPortInfo = PortModel.Instance.GetPortInfo(mainShipInfo.CurrentPort);
		SinglePortConfig cfg = ConfigLoader.Instance.PortConfig.GetPortConfig(m_CurrentPortInfo.PortId);
		int specialityId = cfg.specialtyId;
		m_Speciality = ConfigLoader.Instance.SpecialityConfig.GetSpecialityConfig(specialityId);

		ShowSpecialtyInfo ();
		ShowCanInvestContent ();
		ShowInvestCountdownContent ();
		ShowMaxLevelContent ();
	}
	#endregion

	/// <summary>
	/// Shows the effect at the current and next level plus the next level's cost. For example, with
	/// InvestMaxTimes 5 and level 2, it shows the effects of levels 2 and 3 and the cost of level
	/// 3. The panel is hidden at max level or while an investment is running.
	/// </summary>
	void ShowCanInvestContent()
	{
		int maxInvestTimes = m_Speciality.InvestMaxTimes;
		int currentInvestLevel = m_CurrentPortInfo.InvestLevel;

		// 达到最高等级 or 再投资中
		if (maxInvestTimes <= currentInvestLevel || m_CurrentPortInfo.InvestSpecialtyEndTime > 0) {
			m_CanInvestContent.gameObject.SetActive (false);
			return;
		}

		int currentEffect = m_Speciality.GetInvestEffect (currentInvestLevel);
		int nextEffect = m_Speciality.GetInvestEffect (currentInvestLevel + 1);
		m_CanInvestContent.Find ("TextCurrentEffect").GetComponent<Text> ().text = string.Format ("+{0}%", currentEffect);		
		m_CanInvestContent.Find ("TextNextLevelEffect").GetComponent<Text> ().text = string.Format ("+{0}%", nextEffect);

		Speciality.InvestLevelInfo nextInvestInfo = m_Speciality.GetSpecialtyInfoByLevel (currentInvestLevel + 1);
		double cost = nextInvestInfo.Cost;

		m_BtnInvest.transform.Find ("TextCost").GetComponent<Text> ().text = VoyageTools.GetFormatNum (cost, false);

		Image img = m_BtnInvest.transform.Find ("TextCost").Find ("Image").GetComponent<Image> ();
		img.sprite = (nextInvestInfo.CostType == ECostType.COST_COIN) ? m_CoinSprite : m_DiamondSprite;
		img.SetNativeSize ();

		// A diamond cost always leaves the button enabled, because Invest opens the shop on a
		// shortfall. A coin cost of 500 against 400 cash disables it.
		m_BtnInvest.interactable = nextInvestInfo.CostType == ECostType.COST_DIAMONDS ||
			cost <= UserInfoModel.Instance.UserInfo.Cash;

		// CD is multiplied by 1000 to match the timestamp units that InvestCountdown subtracts and
		// passes to the same formatter.
		m_CanInvestContent.Find ("TextTimer").GetComponent<Text> ().text = HEUtils.GetSecondFormatString (nextInvestInfo.CD * 1000L);
		m_CanInvestContent.gameObject.SetActive (true);
	}
		
	/// <summary>
	/// Only turns on the panel and the flag; the bar and the text are filled by the next
	/// InvestCountdown.
	/// </summary>
	void ShowInvestCountdownContent()
	{
		if (m_CurrentPortInfo.InvestSpecialtyEndTime <= 0) {
			m_InvestCountdownContent.gameObject.SetActive (false);
			return;
		}

		m_Investing = true;
		m_InvestCountdownContent.gameObject.SetActive (true);
	}

	/// <summary>
	/// Shown once the level has reached InvestMaxTimes. It reports the port's stored ProfitAddition
	/// instead of a computed next step.
	/// </summary>
	void ShowMaxLevelContent()
	{
		int maxInvestTimes = m_Speciality.InvestMaxTimes;
		int currentInvestLevel = m_CurrentPortInfo.InvestLevel;
		if (maxInvestTimes > currentInvestLevel) {
			m_CantInvestContent.gameObject.SetActive (false);
			return;
		}

		int currentProfitAddition = m_CurrentPortInfo.ProfitAddition;
		m_CantInvestContent.Find ("TextEffect").GetComponent<Text> ().text = HESingleton<Localizatron>.Instance.Translate ("investui_addition", "addition", currentProfitAddition.ToString ());
		m_CantInvestContent.gameObject.SetActive (true);
	}
		
	void ShowSpecialtyInfo()
	{
		m_SpecialityInfoContent.Find ("ImageIcon").GetComponent<Image> ().sprite = m_Speciality.Sprite;
		m_SpecialityInfoContent.Find ("TextName").GetComponent<Text> ().text = m_Speciality.Name;
		int currentInvestLevel = m_CurrentPortInfo.InvestLevel;
		int maxInvestLevel = m_Speciality.InvestMaxTimes;

		RectTransform starList = m_SpecialityInfoContent.Find ("StarList") as RectTransform;
		UIManager.Instance.CreateInvestLevelStarList (m_CurrentPortInfo.PortId, starList);

		RectTransform currentEffectText = m_SpecialityInfoContent.Find ("TextCurrentEffect") as RectTransform;
		RectTransform afterInvestText = m_SpecialityInfoContent.Find ("TextAfterInvestEffect") as RectTransform;

		// The base value comes from PortModel as a whole, not from this speciality's effect table.
		int currentAddition = PortModel.Instance.GetProfitAdditionValue ();
		currentEffectText.GetComponent<Text> ().text = HESingleton<Localizatron>.Instance.Translate ("investui_tip_message0", "addition", currentAddition.ToString ());

		if (maxInvestLevel != currentInvestLevel) {
			afterInvestText.gameObject.SetActive (true);
			// Adds only the difference between adjacent levels. With a current value of 30, a
			// level-2 effect of 10 and a level-3 effect of 15, the text shows 35.
			int nextStarAddition = currentAddition + m_Speciality.GetInvestEffect (currentInvestLevel + 1) - m_Speciality.GetInvestEffect (currentInvestLevel);
			afterInvestText.GetComponent<Text> ().text = HESingleton<Localizatron>.Instance.Translate ("investui_tip_message3", "addition", nextStarAddition.ToString ());
			// Two lines sit at y 25 and y -25. When only one line remains, it is centred at y 0.
			currentEffectText.anchoredPosition = new Vector2 (-20f, 25f);
			afterInvestText.anchoredPosition = new Vector2 (-20f, -25f);
		} else {
			afterInvestText.gameObject.SetActive (false);
			currentEffectText.anchoredPosition = new Vector2 (-20f, 0f);
		}
	}

	/// <summary>
	/// Reads the level fresh from PortModel. A null next-level entry means there is nothing to buy,
	/// and it returns before any charge.
	/// </summary>
	void Invest()
	{
		int currentInvestLevel = PortModel.Instance.GetPortInfo(m_CurrentPortInfo.PortId).InvestLevel;
		Speciality.InvestLevelInfo nextInvestInfo = m_Speciality.GetSpecialtyInfoByLevel (currentInvestLevel + 1);
		if (nextInvestInfo == null) {
			return;
		}
		// Payment happens before InvitePortSpeciality, so a coin shortfall returns without
		// starting anything and a diamond shortfall opens the shop instead.
		long cost = nextInvestInfo.Cost;
		switch (nextInvestInfo.CostType) {
		case ECostType.COST_COIN:
			if (UserInfoModel.Instance.UserInfo.Cash < cost) {
				return;
			}

			UserInfoModel.Instance.SubtractCash (cost);
			break;
		case ECostType.COST_DIAMONDS:
			if (UserInfoModel.Instance.UserInfo.Diamonds < cost) {
				UIManager.Instance.ShowUI (EUIType.SHOP_UI);
				return;
			}

			UserInfoModel.Instance.SubtractDiamonds (cost, DCUseDiamondFrom.Invest);
			break;
		}

		// 投资
		PortModel.Instance.InvitePortSpeciality (m_CurrentPortInfo.PortId);

		// If the port's end time is still zero at this point, the next LateUpdate sees it and goes
		// straight to InvestComplete.
		m_Investing = true;
		m_CanInvestContent.gameObject.SetActive (false);
		m_CantInvestContent.gameObject.SetActive (false);
		ShowInvestCountdownContent ();
		ShowSpecialtyInfo ();
	}


	/// <summary>
	/// Time is reset after Play so that a repeated investment restarts the effect from its
	/// beginning.
	/// </summary>
	void PlayParticle()
	{
		m_InvestParticle.Play ();
		m_InvestParticle.time = 0f;
	}

	/// <summary>
	/// Example: CD 60 gives totalTime 60000, and 15000 remaining fills the bar to 1 - 15000/60000 =
	/// 0.75.
	/// </summary>
	void InvestCountdown()
	{
		if (!m_Investing) {
			return;
		}

		long endTime = m_CurrentPortInfo.InvestSpecialtyEndTime;
		// An end time of zero means no investment is pending any more, so the countdown ends.
		if (endTime == 0) {
			InvestComplete ();
			return;
		}


		long currentTime = HEUtils.GetTimeStamp ();
		long remainTime;
		if (currentTime >= endTime) {
			remainTime = 0;
		} else {
			remainTime = endTime - currentTime;
		}

		if (remainTime == 0) {
			InvestComplete ();
			return;
		}
			
		// The running investment targets level + 1, so that level's CD is the full duration.
		long totalTime = m_Speciality.GetSpecialtyInfoByLevel (m_CurrentPortInfo.InvestLevel + 1).CD * 1000;
		m_InvestCountdownContent.Find ("InvestProgress").Find ("ImageCountdown").GetComponent<Image> ().fillAmount = 1.0f - (float)remainTime / totalTime;
		m_InvestCountdownContent.Find ("InvestProgress").Find ("TextRemainSeconds").GetComponent<Text> ().text = HEUtils.GetSecondFormatString (remainTime);
	}

	/// <summary>
	/// Redraws the info, max-level and offer panels from the port's current level, then clears the
	/// flag so the countdown stops.
	/// </summary>
	void InvestComplete()
	{
		m_InvestCountdownContent.gameObject.SetActive (false);
		ShowSpecialtyInfo ();
		ShowMaxLevelContent ();
		ShowCanInvestContent ();
		PlayParticle ();

		m_Investing = false;
	}

	public bool IsOpen()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// Gives other code the invest button's RectTransform, or null when the button field is
	/// unassigned.
	/// </summary>
	public RectTransform GetInvestBtnRectTransform()
	{
		if (m_BtnInvest == null) {
			return null;
		}

		return m_BtnInvest.GetComponent<RectTransform> ();
	}
}
