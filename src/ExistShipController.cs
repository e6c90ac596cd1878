/*
 * Extends the ship row for ships the player owns, adding buttons to finish construction with
 * diamonds, confirm a finished build, collect profit and upgrade. It also adds a progress bar that
 * counts down either construction or the current voyage. Update rebuilds button visibility and the
 * timer every frame from SelfInfo. The tip icons are refreshed in Start and again on model events.
 * Button handlers change state through UserInfoModel and ShipModel and rely on the next frame's
 * refresh to show the result. Start reads SelfInfo, so ShowShipBaseInfo must run before this
 * component's first frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ExistShipController : BaseShipItem
{
    [SerializeField]
    private Button m_BtnBuildCompleteNow;
    [SerializeField]
    private Text m_TextBuildCompleteNow;
    [SerializeField]
    private Button m_BtnBuildCompleteConfirm;


    [SerializeField]
    private Button m_BtnCollectProfit;
    [SerializeField]
    private Text m_TextCollectProfit;
    [SerializeField]
    private Button m_BtnUpgrade;
    [SerializeField]
    private Text m_TextUpgrade;
    [SerializeField]
    private ParticleSystem m_UpgradeParticle;

    [SerializeField]
    private RectTransform m_TimerOuterFrame;
    [SerializeField]
    private RectTransform m_TimerProgressBar;
    [SerializeField]
    private Text m_TextRemainTime;

    [SerializeField]
    private Sprite m_DurationProgressBar;
    [SerializeField]
    private Sprite m_CompleteProgressBar;

    [SerializeField]
    private Color m_DurationTimeColor;
    [SerializeField]
    private Color m_CompleteTimeColor;

    [SerializeField]
    private GameObject m_DoubleIncomeEffect;

    [SerializeField]
    private Transform m_AutoTipObject;

    [SerializeField]
    private Transform m_DoubleProfitTipObject;

    [SerializeField]
    private GameObject m_ImgRemind;


    private void Start()
    {
        BtnClickEventBind();
        // These three listeners are added in Start and removed in the UnRegisterEventListener
        // override, alongside the base class listeners.
        AbstractModel.RegisterEventListener<SailorModel, ESailorModelEvent>(ESailorModelEvent.EMPLOY_NPC, NewNpcEmployed);
        AbstractModel.RegisterEventListener<SailorModel, ESailorModelEvent>(ESailorModelEvent.NPC_CAN_EMPLOY, NewNpcCanEmploy);
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.DOUBLE_PROFIT_DEADLINE_CHANGED, ShowAccountantDoubleIncomeEffect);
        ShowAutoTip();
        ShowDoubleProfitTip();
        ShowNpcCanEmployRemind();
        ShowAccountantDoubleIncomeEffect();
    }

    protected override void UnRegisterEventListener()
    {
        base.UnRegisterEventListener();
        AbstractModel.UnRegisterEventListener<SailorModel, ESailorModelEvent>(ESailorModelEvent.EMPLOY_NPC, NewNpcEmployed);
        AbstractModel.UnRegisterEventListener<SailorModel, ESailorModelEvent>(ESailorModelEvent.NPC_CAN_EMPLOY, NewNpcCanEmploy);
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.DOUBLE_PROFIT_DEADLINE_CHANGED, ShowAccountantDoubleIncomeEffect);
    }

    /// <summary>
    /// A hire can change what these displays read, so the auto tip, first-mate tip, level and earn
    /// rate, and hire reminder are all recomputed.
    /// </summary>
    private void NewNpcEmployed()
    {
        ShowAutoTip();
        ShowDoubleProfitTip();
        UpdateShipLevelAndEarnRate();
        ShowNpcCanEmployRemind();
    }

    private void NewNpcCanEmploy()
    {
        ShowNpcCanEmployRemind();
    }

    private void ShowAutoTip()
    {
        VoyageTools.SetGameObjectActive(m_AutoTipObject.gameObject, SelfInfo.AutoMode);
    }

    private void ShowDoubleProfitTip()
    {
        // Ships that are still building, or waiting for confirmation, show no double-profit tip at
        // all.
        if (SelfInfo.Status == EShipStatus.BUILDING || SelfInfo.Status == EShipStatus.BUILD_COMPLETE)
        {
            VoyageTools.SetGameObjectActive(m_DoubleProfitTipObject.gameObject, false);
            return;
        }
        VoyageTools.SetGameObjectActive(m_DoubleProfitTipObject.gameObject, true);
        SailorInfo sailorInfo = SailorModel.Instance.GetShipSailorInfo(SelfInfo.ShipId, ESailorRole.FIRST_MATE);
        // The child named ImageDoubleProfit must exist. The badge shows only when a first mate is
        // assigned and has an EmployedTime above zero.
        bool effective = sailorInfo != null && sailorInfo.EmployedTime > 0;
        VoyageTools.SetGameObjectActive(m_DoubleProfitTipObject.Find("ImageDoubleProfit").gameObject, effective);
    }

    private void ShowAccountantDoubleIncomeEffect()
    {
        // The accountant effect shows only for sailing ships, and only while UserInfoModel reports
        // double income as active.
        bool show = SelfInfo.Status != EShipStatus.BUILDING &&
                    SelfInfo.Status != EShipStatus.BUILD_COMPLETE &&
                    UserInfoModel.Instance.DoubleIncomeEffective();
        VoyageTools.SetGameObjectActive(m_DoubleIncomeEffect, show);
    }

    private void ShowNpcCanEmployRemind()
    {
        // Checks the captain first, then the first mate. The reminder shows when either has met
        // its unlock conditions but has an EmployedTime of 0; otherwise it is hidden.
        NPC navigator = ConfigLoader.Instance.NpcConfig.GetShipCaptainConfig(SelfInfo.ShipId);
        if (SailorModel.SailorUnlockConditionReached(navigator.id))
        {
            SailorInfo sailorInfo = SailorModel.Instance.GetSailorInfo(navigator.id);
            if (sailorInfo.EmployedTime == 0)
            {
                m_ImgRemind.SetActive(true);
                return;
            }
        }
        NPC firstMate = ConfigLoader.Instance.NpcConfig.GetShipFirstmateConfig(SelfInfo.ShipId);
        if (SailorModel.SailorUnlockConditionReached(firstMate.id))
        {
            SailorInfo sailorInfo = SailorModel.Instance.GetSailorInfo(firstMate.id);
            if (sailorInfo.EmployedTime == 0)
            {
                m_ImgRemind.SetActive(true);
                return;
            }
        }
        m_ImgRemind.SetActive(false);
    }

    private void Update()
    {
        // Nothing is drawn until ShowShipBaseInfo has set SelfInfo.
        if (SelfInfo == null)
        {
            return;
        }
        ShowBtnGroup();
        ShowCountdown();
        CheckUpgradeBtnDown();
    }

    private void ShowCountdown()
    {
        // Both build states use the build timer; every other status counts down the voyage.
        if (SelfInfo.Status == EShipStatus.BUILDING ||
            SelfInfo.Status == EShipStatus.BUILD_COMPLETE)
        {
            ShipBuildCountdown();
        }
        else
        {
            ShipSailCountdown();
        }
    }

	private void ShipSailCountdown(){
		Rect rect = m_TimerOuterFrame.rect;
		// A NextProfitBalanceTime of 0 means profit is ready, so the bar is drawn full at the
		// frame width minus 8.
		if (SelfInfo.NextProfitBalanceTime == 0) {
			m_TimerProgressBar.sizeDelta = new Vector2(rect.width - 8, 36);
			m_TextRemainTime.text = HESingleton<Localizatron>.Instance.Translate ("profit_can_collect");  
			m_TimerProgressBar.GetComponent<Image> ().sprite = m_CompleteProgressBar;
			m_TextRemainTime.color = m_CompleteTimeColor;
		} else {
			int intervalTime = SelfConfig.profitIntervalTime * 1000;
			long nextProfitTimestamp = SelfInfo.NextProfitBalanceTime * 1000;
			long currentTimestamp = HEUtils.GetTimeStamp (false);
			long duration = nextProfitTimestamp - currentTimestamp;
			duration = duration < 0 ? 0 : duration;
			// Stored times are seconds, scaled by 1000 to match GetTimeStamp(false). For example,
			// a frame of 400 with a 60 s interval and 15 s left gives 400 × (1 − 15000/60000) − 8
			// = 292. A remaining time longer than the interval gives a negative width, which is
			// clamped to 0.
			float barWidth = rect.width * (1 - (float)duration / intervalTime) - 8;
			barWidth = barWidth < 0 ? 0 : barWidth;
			m_TimerProgressBar.sizeDelta = new Vector2 (barWidth, 36);
			m_TextRemainTime.text = string.Format ("{0} {1}", HESingleton<Localizatron>.Instance.Translate("keySailing"),HEUtils.GetSecondFormatString (duration));
			m_TimerProgressBar.GetComponent<Image> ().sprite = m_DurationProgressBar;
			m_TextRemainTime.color = m_DurationTimeColor;
		}
	}

    private void ShipBuildCountdown()
    {
        Rect rect = m_TimerOuterFrame.rect;
        // After the timer, the status alone decides this full-bar state.
        if (SelfInfo.Status == EShipStatus.BUILD_COMPLETE)
        {
			m_TimerProgressBar.sizeDelta = new Vector2 (rect.width - 8,36);
			m_TextRemainTime.text = HESingleton<Localizatron>.Instance.Translate ("keyBuildComplete");  
			m_TimerProgressBar.GetComponent<Image> ().sprite = m_CompleteProgressBar;
			m_TextRemainTime.color = m_CompleteTimeColor;	
			return;
        }
        long buildTime = SelfConfig.buildTime * 1000;
        long buildEndTimestamp = SelfInfo.BuildEndTime * 1000;
        long currentTimestamp = HEUtils.GetTimeStamp(false);
        long restBuildDuration = buildEndTimestamp - currentTimestamp;
        restBuildDuration = restBuildDuration <= 0 ? 0 : restBuildDuration;
        // Once the end time passes, the complete text and sprite show even while the status is
        // still BUILDING. In that case the bar width is not changed.
        if (restBuildDuration > 0)
        {
			m_TextRemainTime.text = string.Format ("{0} {1}", HESingleton<Localizatron>.Instance.Translate ("keyBuilding"), HEUtils.GetSecondFormatString (restBuildDuration));
			m_TimerProgressBar.GetComponent<Image> ().sprite = m_DurationProgressBar;
			m_TextRemainTime.color = m_DurationTimeColor;
			// Same fill formula as the voyage bar, using buildTime in place of the profit
			// interval.
			float barWidth = rect.width * (1 - (float)restBuildDuration / buildTime) - 8;
			barWidth = barWidth < 0 ? 0 : barWidth;
			m_TimerProgressBar.sizeDelta = new Vector2 (barWidth,36);
        }else{
			m_TextRemainTime.text = HESingleton<Localizatron>.Instance.Translate ("keyBuildComplete"); 
			m_TimerProgressBar.GetComponent<Image> ().sprite = m_CompleteProgressBar;
			m_TextRemainTime.color = m_CompleteTimeColor;
        }
    }

    private void CheckUpgradeBtnDown()
    {
    }

    private void BtnClickEventBind()
    {
        m_BtnBuildCompleteNow.onClick.AddListener(() => {
            CompleteBuildNow();
        });

        m_BtnBuildCompleteConfirm.onClick.AddListener(() => {
            BuildCompleteConfirm();
        });

        m_BtnCollectProfit.onClick.AddListener(()=>{
            CollectProfit();
        });

        m_BtnUpgrade.onClick.AddListener(()=>{
            Upgrade();
        });
    }

    void CompleteBuildNow()
    {
        long currentDiamond = UserInfoModel.Instance.UserInfo.Diamonds;
        long buildDiamondPrice = SelfInfo.CompleteBuildPrice;
        // With too few diamonds the shop opens instead. Otherwise diamonds are charged and the
        // ship sails at once from a randomly chosen reached port.
        if (currentDiamond < buildDiamondPrice)
        {
            UIManager.Instance.ShowUI(EUIType.SHOP_UI);
            return;
        }
        UserInfoModel.Instance.SubtractDiamonds(buildDiamondPrice, DCUseDiamondFrom.BuildSpeedUp);
        SelfInfo.CurrentPort = PortModel.Instance.RandomOneReachedPort();
        // Here the first profit is set one interval ahead on the GetTimeStamp(true) scale, which
        // is the unscaled value that the countdown later multiplies by 1000.
        SelfInfo.NextProfitBalanceTime = SelfConfig.profitIntervalTime + HEUtils.GetTimeStamp(true);
        ShipModel.Instance.StartSail(SelfInfo.ShipId);
        ShowDoubleProfitTip();
        ShowAccountantDoubleIncomeEffect();

        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param.Add("ship", SelfInfo.ShipId);
        LogModel.Instance.AddLog(ELogType.SHIP_BUILD_SUCCESS, ELogCategory.ON_LINE, param);
    }

    void BuildCompleteConfirm()
    {
        // Same start-sailing steps as CompleteBuildNow, without payment or logging, for builds
        // whose timer has already run out.
        SelfInfo.CurrentPort = PortModel.Instance.RandomOneReachedPort();

        SelfInfo.NextProfitBalanceTime = SelfConfig.profitIntervalTime + HEUtils.GetTimeStamp(true);
        ShipModel.Instance.StartSail(SelfInfo.ShipId);
        ShowDoubleProfitTip();
        ShowAccountantDoubleIncomeEffect();
    }

    void CollectProfit()
    {
        long count = SelfInfo.WaitCollectProfit;
        UserInfoModel.Instance.AddCash(count);
        // The coin effect starts from the collect button's position converted to UI-camera screen
        // space.
        Vector3 fromPosition = HESingleton<CameraManager>.Instance.WorldToScreenPointInUICamera(m_BtnCollectProfit.transform.position);
		HESingleton<CoinDiamondAniController>.Instance.PlayGetCoinDiamondEffect(fromPosition, true, count);

        ShipModel.Instance.ClearWaitCollectProfit(SelfInfo.ShipId);

        // Ships in auto mode have their next balance time left to the model. Manual ships restart
        // their interval from now.
        if (!SelfInfo.AutoMode)
        {
            long nextBalanceTime = SelfConfig.profitIntervalTime + HEUtils.GetTimeStamp(true);
            ShipModel.Instance.SetShipProfitNextBalanceTime(SelfInfo.ShipId, nextBalanceTime);
        }

        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param.Add("ship", SelfInfo.ShipId);
        param.Add("profit", count);
        LogModel.Instance.AddLog(ELogType.COLLECT_SHIP_PROFIT, ELogCategory.ON_LINE, param);
    }

    void Upgrade()
    {
        long upgradePrice = SelfInfo.UpgradePrice;
        long currentCash = UserInfoModel.Instance.UserInfo.Cash;
        // The upgrade is silently ignored when cash is short; BtnUpgradeShow also disables the
        // button in that case.
        if (upgradePrice > currentCash)
        {
            return;
        }
        UserInfoModel.Instance.SubtractCash(upgradePrice);
        ShipModel.Instance.UpgradeShipLevel(SelfInfo.ShipId);
        PlayUpgradeParticle();

        UpdateShipLevelAndEarnRate();
    }

    private void PlayUpgradeParticle()
    {
        m_UpgradeParticle.Play();
        // Resetting time after Play starts the effect from its beginning on each upgrade.
        m_UpgradeParticle.time = 0;
    }

    private void ShowBtnGroup(){
		BtnCollectProfitShow ();
		BtnUpgradeShow();
		BtnBuildCompleteNowShow();
		BtnBuildCompleteConfirmShow();
	}

	private void BtnCollectProfitShow(){
		// The collect button shows only while profit is pending; its text is updated only then.
		bool canCollect = SelfInfo.WaitCollectProfit > 0;
		if (canCollect) {
			m_TextCollectProfit.text = VoyageTools.GetFormatNum (SelfInfo.WaitCollectProfit);
		}
		VoyageTools.SetGameObjectActive (m_BtnCollectProfit.gameObject, canCollect);
	}

	private void BtnUpgradeShow(){
		// Requiring zero pending profit means the collect and upgrade buttons are never shown
		// together.
		bool needShow = SelfInfo.Status != EShipStatus.BUILDING && 
			SelfInfo.Status != EShipStatus.BUILD_COMPLETE &&
			SelfInfo.WaitCollectProfit == 0;
		if (needShow) {
			double upgradePrice = SelfInfo.UpgradePrice;
			double curCash = UserInfoModel.Instance.UserInfo.Cash;
			// The button stays visible but becomes non-interactable while the price is above
			// current cash.
			m_BtnUpgrade.GetComponent<Button> ().interactable = upgradePrice <= curCash;
			m_TextUpgrade.text = VoyageTools.GetFormatNum (upgradePrice);
		}
		VoyageTools.SetGameObjectActive (m_BtnUpgrade.gameObject, needShow);
	}

	private void BtnBuildCompleteNowShow(){
		// Finish-now shows only while BUILDING and confirm only in BUILD_COMPLETE, so at most one
		// of them is visible.
		bool needShow = SelfInfo.Status == EShipStatus.BUILDING;
		if (needShow) {			
			double buildCompletePrice = SelfInfo.CompleteBuildPrice;
			m_TextBuildCompleteNow.text = VoyageTools.GetFormatNum (buildCompletePrice,true);
		}
		VoyageTools.SetGameObjectActive (m_BtnBuildCompleteNow.gameObject, needShow);
	}

	private void BtnBuildCompleteConfirmShow(){
		VoyageTools.SetGameObjectActive (m_BtnBuildCompleteConfirm.gameObject, SelfInfo.Status == EShipStatus.BUILD_COMPLETE);
	}

	new public RectTransform GetBtnRectTransform(){
		// Returns null when no upgrade button is assigned.
		if (m_BtnUpgrade == null) {
			return null;
		}
		return m_BtnUpgrade.GetComponent<RectTransform> ();
	}
}
