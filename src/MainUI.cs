

/*
 * Top-level in-game screen that owns the Idle, Explore and Sail panels and the main ship, and
 * shows the panel that matches the ship's status. On show it hides all three panels, opens one by
 * status, stops the ship and ocean for idle and exploring, and offers the daily diamond reward.
 * MainShipStatusChange switches panels while the screen stays open and records the status it later
 * compares against. The top margin follows whether the top banner function is unlocked: a model
 * event marks it dirty, and Update reapplies it on the next frame.
 */
using System;
using UnityEngine;

public class MainUI : BaseUI {

    [SerializeField]
    private Idle m_Idle;

    [SerializeField]
    private Explore m_Explore;

    [SerializeField]
    private Sail m_Sail;

    [SerializeField]
    private Ship m_MainShip;

    [SerializeField]
    private GameObject m_SeamewPrefab;

    [SerializeField]
    private NewPortAni m_NewPortAni;	//打开新港口的动画 烟花效果

    private EShipStatus m_CurrentStatus;

    /// <summary>
    /// Top edge offset read from the layout on the first show; 0 doubles as "not yet read", so a
    /// layout whose real offset is 0 is simply read again on each show.
    /// </summary>
    private float m_DefaultTop;

    private bool m_TopAreaDirty;

    public Idle Idle {
        get {
            return m_Idle;
        }
    }

    public Explore Explore {
        get {
            return m_Explore;
        }
    }

    public Sail Sail {
        get {
            return m_Sail;
        }
    }

    public Ship MainShip {
        get {
            return m_MainShip;
        }
    }

    void Start() {
        ShowSeamew ();
    }

    private void ShowSeamew(){
        GameObject seamewGo = GameObject.Instantiate (m_SeamewPrefab);
        // Passing false keeps the prefab's local position, rotation and scale relative to this
        // screen instead of its world placement.
        seamewGo.transform.SetParent (this.transform, false);
    }
	
	protected override void BeforeShowUI(params object[] args){
        
        m_MainShip.SetShipId(MainShipModel.Instance.MainShipInfo.GetShipId());

        HESingleton<BackgroundController>.Instance.ShowBackground();
    }
	
	protected override void AfterShowUI(params object[] args){
        if (m_DefaultTop == 0) {
            RectTransform rect = this.GetComponent<RectTransform> ();
            m_DefaultTop = rect.offsetMax.y;
        }
        ModifyTopArea ();

        m_Idle.HideUI ();
		m_Explore.HideUI ();
		m_Sail.HideUI ();

        m_Idle.ChangeUIOpenType(EUIOpenType.NONE);
        m_Explore.ChangeUIOpenType(EUIOpenType.NONE);
        
		MainShipInfo mainShipInfo = MainShipModel.Instance.MainShipInfo;
		m_CurrentStatus = mainShipInfo.Status;
		// Sailing statuses hand the ship and ocean to the Sail panel untouched, and a status with
		// no case leaves all three panels hidden.
		switch (m_CurrentStatus) {
        	case EShipStatus.IDLE:
				m_Idle.ShowUI(args);
				m_MainShip.Show(false);
                m_MainShip.SetSpeed(0f, false, true);
                HESingleton<BackgroundController>.Instance.SetOceanSpeed(0f);
				break;
			case EShipStatus.EXPLORING:
				m_Explore.ShowUI(args);
				m_MainShip.Hide(false);
				m_MainShip.SetSpeed(0f, false, true);
                HESingleton<BackgroundController>.Instance.SetOceanSpeed(0f);
				break;
			case EShipStatus.SAILING:
			case EShipStatus.SAIL_COMPLETE:
			case EShipStatus.SAIL_PIRATE_ATTACK:
				m_Sail.ShowUI(args);
				break;
			default:
				break;
		}

        int diamondRewards = HESingleton<SkillManager>.Instance.GetDailyDiamondRewards();
        // GainDailyDiamond runs only when the popup reports a click on the button named
        // "BtnAccept"; other buttons just close the window.
        if (diamondRewards > 0)
        {
            UserSkill skill = HESingleton<SkillManager>.Instance.SkillByEffect(ESkillEffectType.DIAMOND_DAILY);
            CoinOrDiamondAwardPopWindow window = UIManager.Instance.ShowUI(EUIType.DAILY_DIAMOND_POP_WINDOW) as CoinOrDiamondAwardPopWindow;
            string message = HESingleton<Localizatron>.Instance.Translate("daily_diamond", "skill", skill.Config.Name);
            window.DisplayText(0, message, false);
            window.DisplayElement(skill.Config.Sprite, 0, diamondRewards, false);
            window.AddBtnClickListener(delegate(string name)
            {
                if ("BtnAccept".Equals(name))
                {
                    HESingleton<SkillManager>.Instance.GainDailyDiamond();
                }
            });
        }
	}

	protected override void BeforeHideUI(params object[] args){
		m_Idle.HideUI();
		m_Explore.HideUI();
		m_Sail.HideUI();
	}

    protected override void AfterHideUI(params object[] args) {
        HESingleton<BackgroundController>.Instance.HideBackground();
    }

	//船的状态切换
	public void MainShipStatusChange(EShipStatus status,params object[] args){
		//切换到explore时，由于船的运动方式不一样，需要特殊处理，直接将船的状态切换
		if (status == EShipStatus.EXPLORING) {
			// Entering exploring swaps Idle for Explore directly and leaves the Sail panel and the
			// ship's speed alone, because the ship moves differently while exploring.
			m_Idle.HideUI(args);
			m_Explore.ShowUI(args);
			m_CurrentStatus = status;
			return;
		}
		//从explore 切换到 idle，这个时候由于船是安静的，也不需要播动画了
		if (m_CurrentStatus == EShipStatus.EXPLORING && status == EShipStatus.IDLE) {
			// The reverse swap also skips the general path, so m_CurrentStatus must be current for
			// this check; that is why every path stores the new status.
			m_Idle.ShowUI(args);
			m_Explore.HideUI(args);
			m_CurrentStatus = status;
			return;
		}

		// Every other change first hides all three panels, so at most one is visible after the
		// switch below.
		m_Idle.HideUI(args);
		m_Explore.HideUI(args);
		m_Sail.HideUI(args);
		
		switch (status) {
        	case EShipStatus.IDLE:
				m_Idle.ShowUI(args);
				
				m_MainShip.SetSpeed(0f, false, true);
                HESingleton<BackgroundController>.Instance.SetOceanSpeed(0f);
				break;
			case EShipStatus.EXPLORING:
				m_Explore.ShowUI(args);
				m_MainShip.SetSpeed(0f, false, true);
                HESingleton<BackgroundController>.Instance.SetOceanSpeed(0f);
				break;
			case EShipStatus.SAILING:
			case EShipStatus.SAIL_COMPLETE:
			case EShipStatus.SAIL_PIRATE_ATTACK:
				m_Sail.ShowUI(args);
				break;
			default:
				break;
		}
		m_CurrentStatus = status;
	}

    void Update() {
        if (m_TopAreaDirty) {
            ModifyTopArea ();
        }
    }

    private void ModifyTopArea() {
        RectTransform rect = this.GetComponent<RectTransform> ();
        // With the banner available the stored default top is restored, otherwise the top edge
        // offset is set to 0.
        if (UserInfoModel.Instance.IsFunctionAvailable(EFunction.TopBanner)) {
            rect.offsetMax = new Vector2(rect.offsetMax.x,m_DefaultTop);
        } else {
            rect.offsetMax = new Vector2(rect.offsetMax.x,0);
        }
        m_TopAreaDirty = false;
    }

    void OnEnable () {
        // Paired with the unregister in OnDisable so a disabled screen keeps no listener; the
        // listener only sets a flag, and the layout work happens in Update.
        AbstractModel.RegisterEventListener<UserInfoModel,EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED,SetTopAreaDirty);
    }

    void OnDisable() {
        AbstractModel.UnRegisterEventListener<UserInfoModel,EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED,SetTopAreaDirty);
    }

    private void SetTopAreaDirty() {
        m_TopAreaDirty = true;
    }

    //新港口动画
    public void StopPlayFireworks()
    {
        m_NewPortAni.StopPlayFireworks();
    }

    public void PlayEnterNewPortAnimation()
    {
        m_NewPortAni.PlayEnterNewPortAnimation();
    }
}
