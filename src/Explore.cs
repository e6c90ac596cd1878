/*
 * Runs the exploration screen, where the player taps an environment icon to fill a progress bar
 * for the main ship's current port. BeforeShowUI loads the ship, port info, port config, rumour
 * and treasure goods. AfterShowUI and every accepted tap then call UpdateProgress, which resizes
 * the bar and refreshes the title and status texts. Taps pass through TapEnvIcon to
 * TapIncProgress, which throttles them, adds progress and, at 100%, resets the bar and awards a
 * treasure, diamonds or coins. While m_HasTreatureNotGot is set, taps do nothing and the bubble
 * button's GetTreasure claims the treasure.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Explore : BaseUI
{
    [SerializeField]
    private Button m_BtnReturn;

    [SerializeField]
    private Button m_BtnTap;
    [SerializeField]
    private Button m_BtnBubble;

    [SerializeField]
    private RectTransform m_Progress;

    [SerializeField]
    private Image m_EnvIcon;
    [SerializeField]
    private ParticleSystem m_SmokeParticle;
    //船员的动画
    [SerializeField]
    private Animator m_PeopleAnimator;
    //小型望远镜的动画
    [SerializeField]
    private Animator m_TelescopeAnimator;

    [SerializeField]
    private Text m_TextTap;
    [SerializeField]
    private Text m_TextTitle;
    [SerializeField]
    private Text m_TextStatus;

    //单次Tap操作的最新时间
    private long m_LatestTapTime;

    /// <summary>
    /// Set when a finished progress cycle produced a treasure the player has not yet claimed. While
    /// true, taps are refused and the tap hint stays visible. GetTreasure clears it.
    /// </summary>
    private bool m_HasTreatureNotGot;

    private MainShipInfo m_MainShipInfo;
    private SinglePortConfig m_PortConfig;
    private Rumour m_RumourConfig;
    private Goods m_TreasureGoods;
    private PortInfo m_PortInfo;

	// Use this for initialization
	void Start ()
	{
        UIExtension.SetClickSound(m_BtnTap, NormalSoundType.ExploreClick);
        BindBtnClickEvent();
	}

    /// <summary>
    /// Runs every frame and hides the tap hint for one second after each accepted tap. For example,
    /// a tap at 5000 ms hides it until just after 6000 ms. Because m_LatestTapTime starts at 0, the
    /// hint shows before the first tap.
    /// </summary>
    void Update()
    {
        //Timestamp的单位是ms
        var now = HEUtils.GetTimeStamp();
        //如果离上次Tap的时间已经超过一秒，那么显示Tap文案
        if (now - m_LatestTapTime > 1000 || m_HasTreatureNotGot)
        {
            m_TextTap.gameObject.SetActive(true);
        }
        else
        {
            m_TextTap.gameObject.SetActive(false);
        }
    }

    private void UpdateProgress()
    {
        // Outside the EXPLORING status, the bar and the texts keep whatever they last showed.
        if (m_MainShipInfo.Status != EShipStatus.EXPLORING)
            return;
        var size = ((RectTransform)m_Progress.parent).rect;
        // The bar's width is the parent's width scaled by progress, so a 400-wide parent at 0.35
        // progress gives 140; the height is copied from the parent.
        m_Progress.sizeDelta = new Vector2(size.width * m_MainShipInfo.CurrentExploreProgress, size.height);
        //对Progress的文本提示进行设置
        m_TextTitle.text = Localizatron.Instance.Translate(
            "exploreui_exploring",
            "percent",
             Mathf.FloorToInt(
                m_MainShipInfo.CurrentExploreProgress * 100
            ).ToString()
        );

        // While a found treasure is unclaimed, the tap button is disabled so only the bubble
        // responds.
        m_BtnTap.enabled = !m_HasTreatureNotGot;

        UpdateStatus();
    }

    private void UpdateStatus()
    {
        var hasGotTreasure = m_PortInfo.GotTreasure;

        // Order of priority: an already claimed treasure shows its name, a pending unclaimed one
        // shows nothing, and otherwise the "unfound" text is shown.
        if (hasGotTreasure)
        {
            m_TextStatus.text = Localizatron.Instance.Translate("explore_found", "name", m_TreasureGoods.Name);
        }
        else if (m_HasTreatureNotGot)
        {
            m_TextStatus.text = string.Empty;
        }
        else
        {
            m_TextStatus.text = Localizatron.Instance.Translate("explore_unfound");
        }
    }

    /// <summary>
    /// Each lookup feeds the next: the current port gives the port config, its rumourId gives the
    /// rumour, and the rumour's goodsId gives the treasure used in texts and logs.
    /// </summary>
    protected override void BeforeShowUI(params object[] args)
    {
        UIManager.Instance.MainUI.StopPlayFireworks();

        m_MainShipInfo = MainShipModel.Instance.MainShipInfo;
        m_PortInfo = PortModel.Instance.GetPortInfo(m_MainShipInfo.CurrentPort);
        m_PortConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(m_MainShipInfo.CurrentPort);
        m_RumourConfig = ConfigLoader.Instance.RumourConfig.GetRumourConfig(m_PortConfig.rumourId);

        m_TreasureGoods = ConfigLoader.Instance.GoodsConfig.GetGoodsConfig(m_RumourConfig.goodsId);

        m_EnvIcon.sprite = RouteSprite(m_MainShipInfo.ChoseExploreRouteId);
        m_EnvIcon.SetNativeSize();
    }

    protected override void AfterShowUI(params object[] args)
    {
        // Restores the telescope's treasure pose when the screen is reopened while a treasure is
        // still pending.
        m_TelescopeAnimator.SetBool("FindTreasure", m_HasTreatureNotGot);

        m_PeopleAnimator.Play("ExplorePeopleIdle");
        UpdateProgress();
    }

    public Sprite RouteSprite(int routeId)
    {
        // Loads the sprite at Resources path "Icon/ExploreWays/<routeId>". The "as Sprite" cast
        // yields null when the asset is missing or is not a sprite.
        return Resources.Load("Icon/ExploreWays/" + routeId, typeof(Sprite)) as Sprite;
    }

    #region Private methods

    private void BindBtnClickEvent()
    {
        // Ends the exploration in the model, then shows EXPLORE_UI again with the "LeaveExploring"
        // argument.
        m_BtnReturn.onClick.AddListener(delegate()
        {
            //让船只返航
            MainShipModel.Instance.ExploreComplete();
            UIManager.Instance.ShowUI(EUIType.EXPLORE_UI, "LeaveExploring");
        });

        m_BtnTap.onClick.AddListener(TapEnvIcon);
        m_BtnBubble.onClick.AddListener(GetTreasure);
    }

    /// <summary>
    /// 对tap操作进行计算
    /// 让进度条进度增加
    /// </summary>
    /// <returns></returns>
    private bool TapIncProgress()
    {
        //指挥船状态不对 或者 航海完成 都不进行处理
        if (m_MainShipInfo.Status != EShipStatus.EXPLORING)
        {
            return false;
        }

        //时间戳的单位是ms
        var now = HEUtils.GetTimeStamp();
        // Rejects a tap that comes less than 100 ms after the last accepted one. Since
        // m_LatestTapTime starts at 0, the very first tap is never throttled.
        if (m_LatestTapTime > 0 && (now - m_LatestTapTime) < 100)//0.1sec
        {
            //tap速度过快，返回
            return false;
        }

        //如果已经找到了财富，那么tap操作将不起作用,需要点击财富气泡得到财富
        if (m_HasTreatureNotGot)
        {
            return false;
        }

        if (m_MainShipInfo.CurrentExploreProgress < 1)
        {
            // Each tap adds the rumour's tapProgress times the skill multiplier, so 0.05 × 1.2
            // adds 0.06 per tap.
            m_MainShipInfo.CurrentExploreProgress += m_RumourConfig.tapProgress * SkillManager.Instance.GetExploreTapProgress();
        }

        // Progress can overshoot 1, for example 0.98 + 0.06. Any overshoot is discarded because
        // the bar resets to 0 before rolling for the treasure.
        if (m_MainShipInfo.CurrentExploreProgress >= 1 )
        {
            //这里做了是否产生财富还有金钱的判断
            m_MainShipInfo.CurrentExploreProgress = 0;
            m_HasTreatureNotGot = m_RumourConfig.TryGetGoods(m_PortInfo.ExploreTimes, m_PortInfo.GotTreasure);
            //如果没有获得财富,且进度为100%时，给予玩家钻石或者金币
            if (!m_HasTreatureNotGot)
            {
                // Diamonds are tried first, using the port's running diamond total. When that
                // returns zero, coins based on the ship's Load are awarded instead.
                int amount = m_RumourConfig.TryGetDiamond(m_PortInfo.TotalDiamonds);
                bool isdiamond = false;
                if (amount > 0)
                {
                    isdiamond = true;
                    UserInfoModel.Instance.AddDiamonds(amount);
                    PortModel.Instance.AddPortTotalDiamonds(m_MainShipInfo.CurrentPort, amount);
                }
                else
                {
                    isdiamond = false;
                    amount = m_RumourConfig.TryGetCoin(m_MainShipInfo.Load);//钱为船的掠夺上限
                    UserInfoModel.Instance.AddCash(amount);
                }

                //Log统计
                var logParams = new System.Collections.Hashtable();
                logParams.Add("port", m_MainShipInfo.CurrentPort);
                if(isdiamond)
                {
                    logParams.Add("diamond", amount);
                }else
                {
                    logParams.Add("coin", amount);
                }

                LogModel.Instance.AddLog(isdiamond ? ELogType.EXPLORE_GET_DIAMOND : ELogType.EXPLORE_GET_COIN, ELogCategory.ON_LINE, logParams);
                
                // The coin or diamond effect starts at the environment icon's position, converted
                // into the UI camera's screen space.
                var pos = CameraManager.Instance.WorldToScreenPointInUICamera(m_EnvIcon.transform.position);
                CoinDiamondAniController.Instance.PlayGetCoinDiamondEffect(pos, !isdiamond, amount);
  
            }
        }

        // Reached by every accepted tap, whether or not the cycle finished. The ship data is
        // marked modified, and the port's explore count and the user's tap count both grow by one.
        MainShipModel.Instance.SetDataModified();

        //探索次数增加1
        PortModel.Instance.AddPortExploreTimes(m_MainShipInfo.CurrentPort);
        //增加tap次数
        UserInfoModel.Instance.IncTapTimes();

        
        //播放tap动画
        m_LatestTapTime = now;
        m_TelescopeAnimator.SetTrigger("Tap");
        // The telescope's treasure flag mirrors the result, so the animation changes only when a
        // treasure is found.
        m_TelescopeAnimator.SetBool("FindTreasure", m_HasTreatureNotGot);
        if (m_HasTreatureNotGot)
        {
            m_TextTap.text = Localizatron.Instance.Translate("explore_tap_goods");
            AudioManager.Instance.PlaySound(NormalSoundType.FindTreasures);
			Voyage.Tutorial.TutorialManager.OnTreasureExplored();
        }
        else
        {
            m_TextTap.text = Localizatron.Instance.Translate("explore_tap");
        }

        UpdateProgress();

        return true;
    }

    /// <summary>
    /// 点击气泡得到财富
    /// </summary>
    private void GetTreasure()
    {
        // When no treasure is pending, pressing the bubble acts as an ordinary tap.
        if (m_HasTreatureNotGot)
        {
            //成功找到财富
            m_HasTreatureNotGot = false;
            m_TelescopeAnimator.SetBool("FindTreasure", m_HasTreatureNotGot);

            // Records the claim on the port, so the UpdateStatus call that follows switches to the
            // "found" text.
            PortModel.Instance.SetHasGotTreasure(m_PortInfo.PortId);

            UpdateStatus();
            UIManager.Instance.ShowUI(EUIType.EXPLORE_CONFIRM_UI);

            //Log统计
            var logParams = new System.Collections.Hashtable();
            logParams.Add("port", m_PortInfo.PortId);
            logParams.Add("treasure", m_TreasureGoods.id);
            logParams.Add("npc", ConfigLoader.Instance.NpcConfig.GetNpcByGoodsId(m_TreasureGoods.id).id);

            LogModel.Instance.AddLog(ELogType.EXPLORE_FOUND_TREASURE, ELogCategory.ON_LINE, logParams);
        }
        else
        {
            TapEnvIcon();
        }
    }

    private void TapEnvIcon()
    {
        // The smoke plays only when TapIncProgress accepted the tap.
        if (!TapIncProgress())
        {
            return;
        }

        //Play Particle
        m_SmokeParticle.Play();
        m_SmokeParticle.Emit(20);
        // Resetting time to 0 restarts the system, so every accepted tap shows a fresh burst of 20
        // particles.
        m_SmokeParticle.time = 0;
    }

    #endregion
    public bool HasTreatureNotGot()
    {
        return m_HasTreatureNotGot;
    }

    void UpdateReturnBtn()
    {
        // Shows the return button only while the ReturnInExplore function is available. OnEnable
        // re-runs this on each FUNCTIONLIST_CHANGED event until OnDisable removes the listener.
        m_BtnReturn.gameObject.SetActive(UserInfoModel.Instance.IsFunctionAvailable(EFunction.ReturnInExplore));
    }

    void OnEnable()
    {
        UpdateReturnBtn();
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, UpdateReturnBtn);
    }

    void OnDisable()
    {
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, UpdateReturnBtn);
    }

    public RectTransform GetBubbleRectTransform()
    {
        if(m_BtnBubble == null){
            return null;
        }

        return m_BtnBubble.GetComponent<RectTransform>();
    }
}
