/*
 * Drives the sailing screen for the player's main ship: every frame it reads the ship's status and
 * current route from MainShipModel and updates timer bars, titles, buttons, the rival express
 * ship, and the ship and ocean speed. Touches while sailing raise OnSeaTap, and outside callers
 * add tap or dash boost through SpeedUp; that boost decays each frame and is added to the model's
 * speed-up in UpdateShipMoveSpeed. When Repaint sees the status change to SAIL_COMPLETE, it slides
 * a port or lighthouse in over five seconds, and the tween's completion shows the collect or enter
 * button. CollectProfit then pays out and returns the ship to IDLE. Incident view switches set
 * flags that hide the tap tip or button area on the next repaint.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.Events;

public class NormalSailing : BaseUI
{
    #region Property

    /// <summary>
    /// Event that carries the screen position of a tap made while the ship is sailing.
    /// </summary>
    public class SeaTap : UnityEvent<Vector2>
    {
    }

    /// <summary>
    /// Sprites chosen per route type: ShowSailTitle picks the title flag and ShowTimerBackground
    /// picks the progress bar background.
    /// </summary>
    [SerializeField] private Sprite m_NormalSailFlag;
    [SerializeField] private Sprite m_NormalSailTimerBg;
    [SerializeField] private Sprite m_RoundSailFlag;
    [SerializeField] private Sprite m_RoundSailTimerBg;
    [SerializeField] private Sprite m_ExpressSailFlag;
    [SerializeField] private Sprite m_ExpressSailTimerBg;
    [SerializeField] private Sprite m_NewSailTimerBg;
    /// <summary>
    /// Second ship shown only on RACE routes; ExpressShipUpdate offsets it by how far the player is
    /// ahead of or behind the express schedule.
    /// </summary>
    [SerializeField] private SingleFriendShip m_ExpressShip;
    /// <summary>
    /// Frame of the express countdown bar; its child "ImageProgress" is resized to the share of the
    /// express window that has passed.
    /// </summary>
    [SerializeField] private RectTransform m_ExpressTimer;
    /// <summary>
    /// Its rect gives the full width that m_Progress is scaled against.
    /// </summary>
    [SerializeField] private RectTransform m_Timer;
    /// <summary>
    /// Fill of the sail timer; its width is the travelled fraction of m_Timer's width, or the full
    /// width when not sailing.
    /// </summary>
    [SerializeField] private RectTransform m_Progress;
    [SerializeField] private Text m_TextSailComplete;
    [SerializeField] private Text m_TextSailTitle;
    [SerializeField] private Text m_TextTimer;
    [SerializeField] private Transform m_BtnTap;
    [SerializeField] private Text m_TextAreaInSailing;
    [SerializeField] private Text m_TextTapTip;
    [SerializeField] private Transform m_BtnVideo;
    [SerializeField] private Transform m_BtnDiamond;
    [SerializeField] private RectTransform m_BtnCollect;
    [SerializeField] private Text m_TextPort;
    [SerializeField] private Text m_TextArea;
    [SerializeField] private Image m_ImageLightHouse;
    [SerializeField] private Image m_ImagePortIcon;
    [SerializeField] private FriendShips m_FriendShips;
    /// <summary>
    /// One instance is placed under m_DoubleContainer while double income is in effect.
    /// </summary>
    [SerializeField] private Transform m_DoubleParticlePrefab;
    [SerializeField] private RectTransform m_DoubleContainer;

    //incidient
    [SerializeField]
    public GameObject m_ObjIncidentWarning;
    /// <summary>
    /// Incident overlays switched by the storm, pirate and normal view methods; the warning object
    /// is shown in both incident views.
    /// </summary>
    [SerializeField]
    public GameObject m_ObjIncidentStorm;
    [SerializeField]
    public GameObject m_ObjIncidentPirate;
    //incidient
    

    private Ship m_MainShip;
    /// <summary>
    /// True while the port icon slides in; UpdateShipMoveSpeed forces speed 1 for as long as it
    /// stays set.
    /// </summary>
    private bool m_DurationSailInPort;
    /// <summary>
    /// True while the lighthouse slides in, with the same forced speed of 1 as the port slide.
    /// </summary>
    private bool m_DurationLightHouseAnimation;
    private bool m_Initialized;
    /// <summary>
    /// Comes from the first ShowUI argument and allows the leave-port animation. PortMoveOutScreen
    /// clears it when that tween ends, so the animation plays once per shown sail start.
    /// </summary>
    private bool m_SailStart;
    /// <summary>
    /// Rest positions, captured once in Initialize before any tween moves the images; every slide
    /// tween starts from or ends at them.
    /// </summary>
    private Vector3 m_PortOriginPosition = Vector3.zero;
    private Vector3 m_LightHouseOriginPosition = Vector3.zero;
    /// <summary>
    /// Status seen on the previous Repaint; comparing it with the model detects the change into
    /// SAIL_COMPLETE.
    /// </summary>
    private EShipStatus m_CurrentStatus;
    /// <summary>
    /// Extra speed added by SpeedUp. It decays toward 0 every frame in ReduceTapSpeed.
    /// </summary>
    private float m_TapSpeedUp;
    /// <summary>
    /// Set by a dash in SpeedUp and used by the next UpdateShipMoveSpeed call that actually changes
    /// the speed.
    /// </summary>
    private bool m_NeedDash;
    //incidient
    private bool m_HideBtnArea;
    /// <summary>
    /// The tap tip flag and the button area flag above are set only by the incident view switches;
    /// the Show* methods read them each frame.
    /// </summary>
    private bool m_HideTapTip;
    //incidient

    private float m_currentShipSpeed = -1;

    /// <summary>
    /// Cached function unlocks from UserInfoModel, read in OnEnable and again on
    /// FUNCTIONLIST_CHANGED, so the per-frame button checks do not query the model.
    /// </summary>
    private bool m_SailUIFunctionAvailable;
    private bool m_TapLotteryFunctionAvailable;

    /// <summary>
    /// Current size of the sail progress fill, as last set by ShowRemainTime.
    /// </summary>
    public Vector2 SizeDelta
    {
        get { return m_Progress.sizeDelta; }
    }

    private SeaTap m_OnSeaTap;

    public SeaTap OnSeaTap
    {
        get
        {
            // The event is created on first access; until something reads OnSeaTap, TapDecSailTime
            // finds the field null and raises nothing.
            if (m_OnSeaTap == null)
                m_OnSeaTap = new SeaTap();
            return m_OnSeaTap;
        }
    }


    #endregion
        
    #region Life Cycle

    /// <summary>
    /// Initialize is guarded, so this call, the one in OnEnable and the one in BeforeShowUI
    /// together set up only once.
    /// </summary>
    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Order matters: Repaint refreshes m_CurrentStatus and may start an arrival tween that sets
    /// the duration flags before UpdateShipMoveSpeed reads them in the same frame.
    /// </summary>
    private void Update()
    {
        CheckTouch();
        ReduceTapSpeed();
        Repaint();
        UpdateShipMoveSpeed();
    }

    #endregion

    /// <summary>
    /// Caches references, records the origin positions and binds the button listeners once; the
    /// m_Initialized guard keeps repeat calls from adding duplicate listeners.
    /// </summary>
    private void Initialize()
    {
        if (m_Initialized)
            return;

        m_MainShip = UIManager.Instance.MainUI.MainShip;
        m_Transform = gameObject.GetComponent<RectTransform>();
        // Captured here, before any DOLocalMove, so later resets go back to the layout position
        // and not to a position left mid-tween.
        m_PortOriginPosition = m_ImagePortIcon.transform.localPosition;
        m_LightHouseOriginPosition = m_ImageLightHouse.transform.localPosition;
        BindBtnClickEvent();
        m_Initialized = true;
    }

    /// <summary>
    /// Scans this frame's touches and reacts to at most one newly begun touch, so multi-touch
    /// raises a single tap event per frame.
    /// </summary>
    private void CheckTouch()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began && touch.deltaTime < 2f)
            {
                TapDecSailTime(touch.position);
                break;
            }
        }
    }

    /// <summary>
    /// Taps are ignored unless the model reports SAILING; in that case the screen point is handed
    /// to OnSeaTap listeners.
    /// </summary>
    private void TapDecSailTime(Vector2 screenPoint)
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        if (shipInfo.Status != EShipStatus.SAILING)
        {
            return;
        }
        if (m_OnSeaTap != null)
        {
            m_OnSeaTap.Invoke(screenPoint);
        }
    }

    /// <summary>
    /// Moves the boost 20% of the way to 0 each frame and snaps it to 0 below 0.001. Example: 0.5
    /// becomes 0.4, then 0.32, and drops under 0.001 after 28 steps, so the decay time depends on
    /// frame rate.
    /// </summary>
    private void ReduceTapSpeed()
    {
        if (m_TapSpeedUp > 0.001f)
        {
            m_TapSpeedUp += (0f - m_TapSpeedUp) * 0.2f;
        }
        else
        {
            m_TapSpeedUp = 0f;
        }
    }

    /// <summary>
    /// The diamond and video buttons get fixed listeners here. The collect button's listener is
    /// replaced in ShowCollectOrExpressSuccess.
    /// </summary>
    private void BindBtnClickEvent()
    {
        m_BtnDiamond.GetComponent<Button>().onClick.AddListener(() =>
        {
            UseDiamondCompleteSail();
        });
        m_BtnVideo.GetComponent<Button>().onClick.AddListener(() =>
        {
            IncSpeedViaAd();
        });
    }

    private void InitializeIfNeeded()
    {
        Initialize();
    }

    /// <summary>
    /// Refreshes the unlock flags and subscribes to model events before initializing.
    /// </summary>
    private void OnEnable()
    {
        m_SailUIFunctionAvailable = UserInfoModel.Instance.IsFunctionAvailable(EFunction.SailUI);
        m_TapLotteryFunctionAvailable = UserInfoModel.Instance.IsFunctionAvailable(EFunction.TapLottery);

        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, new PixelVoyageModelEventHandle(OnFunctionListChanged));
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.DOUBLE_PROFIT_DEADLINE_CHANGED, new PixelVoyageModelEventHandle(ShowDoubleParticle));
        // Cleared so the next UpdateShipMoveSpeed does not match the cached speed and sends speed
        // to the ship and ocean again after re-enabling.
        m_currentShipSpeed = -1;

        InitializeIfNeeded();
    }

    /// <summary>
    /// Removes the same two listeners, and kills any running port and lighthouse tweens so that
    /// their completion callbacks cannot run while disabled.
    /// </summary>
    private void OnDisable()
    {
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, new PixelVoyageModelEventHandle(OnFunctionListChanged));
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.DOUBLE_PROFIT_DEADLINE_CHANGED, new PixelVoyageModelEventHandle(ShowDoubleParticle));
        m_ImagePortIcon.transform.DOKill();
        m_ImageLightHouse.transform.DOKill();
        // The flags are cleared by hand because killed tweens never reach the OnComplete that
        // would reset them.
        m_DurationLightHouseAnimation = false;
        m_DurationSailInPort = false;
    }

    private void OnFunctionListChanged()
    {
        m_SailUIFunctionAvailable = UserInfoModel.Instance.IsFunctionAvailable(EFunction.SailUI);
        m_TapLotteryFunctionAvailable = UserInfoModel.Instance.IsFunctionAvailable(EFunction.TapLottery);
    }

    /// <summary>
    /// Update the ship move speed.
    /// </summary>
    /// <param name="speed">if equals 0.then the speed of the ship depends on the player's investment UI
    /// and the taped speed.else just set the ship's speed to the value moveSpeed.</param>

    private void UpdateShipMoveSpeed(float speed = 0.0f)
    {
        // Only a zero argument during SAILING or SAIL_PIRATE_ATTACK is replaced by the computed
        // speed. In any other status a zero argument stays 0 unless an override below applies.
        if (speed == 0 && (m_CurrentStatus == EShipStatus.SAILING || m_CurrentStatus == EShipStatus.SAIL_PIRATE_ATTACK))
        {
            // The model's speed-up is capped at 1.5 before the tap boost is added. Example:
            // GetSpeedUps gives 2.0 and the boost is 0.4, so the result is 1.5 + 0.4 = 1.9.
            speed = Mathf.Min(MainShipModel.Instance.MainShipInfo.GetSpeedUps(0), 1.5f) + m_TapSpeedUp;
        }
        // Overrides are applied in order, so a sail block (speed 0) beats an arrival tween (speed
        // 1), which beats the computed or passed value.
        if (m_DurationLightHouseAnimation || m_DurationSailInPort)
        {
            speed = 1f;
        }
        if(MainShipModel.Instance.IsSailBlock())
        {
            speed = 0f;
        }

        // Skips the ship and ocean calls when the speed has not changed, which in steady sailing
        // is most frames.
        if (m_currentShipSpeed == speed)
            return;
        m_currentShipSpeed = speed;

        // The dash flag is used only on a call that gets past the equality check, and it is
        // cleared after one use.
        if (m_NeedDash)
        {
            m_MainShip.SetSpeed(speed, true, true);
            m_NeedDash = false;
        }
        else
        {
            m_MainShip.SetSpeed(speed, false, true);
        }
        if (MainShipModel.Instance.IsSailBlock())
        {
            BackgroundController.Instance.SetOceanSpeed(0f);
        }
        else
        {
            // Mathf.Lerp clamps its t, so the ocean speed equals the ship speed between 0 and 2
            // and stays at 2 above that. Example: 1.9 gives 1.9, and a 10.5 dash gives 2.
            BackgroundController.Instance.SetOceanSpeed(Mathf.Lerp(0f, 2f, speed / 2f));
        }
    }

    /// <summary>
    /// Does nothing when no video is ready; otherwise the result arrives later in
    /// HandleVideoResult.
    /// </summary>
    private void IncSpeedViaAd()
    {
        if (!AdManager.Instance.IsVideoReady())
        {
            return;
        }
        AdManager.Instance.ShowAdVideo(HandleVideoResult, DCVideoAdsFrom.SailSpeedUp);
    }

    /// <summary>
    /// Only a finished video acts, and it completes the sail outright. The status is checked again
    /// because it may have changed while the video played.
    /// </summary>
    private void HandleVideoResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
                if (shipInfo.Status != EShipStatus.SAILING)
                {
                    return;
                }
                MainShipModel.Instance.CompleteSail();
                break;
        }
    }

    /// <summary>
    /// Runs only in SAIL_COMPLETE. A profit of 0 or less skips the payout and coin effect, but the
    /// ship still goes back to IDLE and the port is marked reached.
    /// </summary>
    public void CollectProfit(Vector3 position)
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        if (shipInfo.Status != EShipStatus.SAIL_COMPLETE)
        {
            return;
        }

        long currentSailProfit = shipInfo.CalculateSailProfit(shipInfo.CurrentRoute);
        if (currentSailProfit > 0)
        {
            UserInfoModel.Instance.AddCash(currentSailProfit, true);
            // The world position is converted to a screen point in the UI camera so the coin
            // effect starts at that spot on screen.
            Vector3 pos = CameraManager.Instance.WorldToScreenPointInUICamera(position);
            CoinDiamondAniController.Instance.PlayGetCoinDiamondEffect(pos, true, currentSailProfit);
        }
        // The model status is changed before PortModel and the main UI are told, so both see IDLE.
        MainShipModel.Instance.ChangeStatus(EShipStatus.IDLE);
        PortModel.Instance.ReachedPort(shipInfo.CurrentPort);
        UIManager.Instance.MainUI.MainShipStatusChange(EShipStatus.IDLE);
    }

    /// <summary>
    /// Listener for the collect button; the coin effect starts at the button's own position.
    /// </summary>
    private void CollectProfit()
    {
        CollectProfit(m_BtnCollect.transform.position);
    }

    /// <summary>
    /// Charges diamonds for the remaining sail time and completes the sail; without enough diamonds
    /// it opens the shop and charges nothing.
    /// </summary>
    private void UseDiamondCompleteSail()
    {
        MainShipInfo mainshipInfo = MainShipModel.Instance.MainShipInfo;
        if (mainshipInfo.Status != EShipStatus.SAILING)
            return;

        float remainDistance = mainshipInfo.CurrentRoute.RemainDistance;
        float speed = mainshipInfo.Speed;
        // Remaining time is remainDistance / speed scaled by 1000. Example: 120 / 2 * 1000 =
        // 60000, the same formula ShowBtnDiamond uses for its cost label.
        long remainSailTime = Convert.ToInt64((remainDistance / speed) * 1000);
        long cost = VoyageTools.CalaulateDiamondsCost(remainSailTime);
        if (UserInfoModel.Instance.UserInfo.Diamonds < cost)
        {
            UIManager.Instance.ShowUI(EUIType.SHOP_UI);
        }
        else
        {
            UserInfoModel.Instance.SubtractDiamonds(cost, DCUseDiamondFrom.SailSpeedUp, true);
            MainShipModel.Instance.CompleteSail();
        }
    }

    /// <summary>
    /// Bound to the collect button when a NEW route has ended. It hides the button, slides the real
    /// port in as a new sail line, and slides the lighthouse out.
    /// </summary>
    private void EnterPort()
    {
        m_BtnCollect.gameObject.SetActive(false);
        PortMoveInScreen(true);
        LightHouseMoveOutScreen();
        AudioManager.Instance.PlaySound(NormalSoundType.EnterNewPort);
    }

    /// <summary>
    /// Slides the current port's icon in from one UI width to the left over 5 seconds. On
    /// completion it shows port labels and the button in stopInPort mode, and for a new sail line
    /// it plays the main UI's new-port animation.
    /// </summary>
    private void PortMoveInScreen(bool isNewSailLine)
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        // Kills any running tween on the icon first, so an earlier OnComplete cannot fire over
        // this one.
        m_ImagePortIcon.transform.DOKill();
        m_ImagePortIcon.sprite = ConfigLoader.Instance.PortConfig.GetPortConfig(shipInfo.CurrentPort).Sprite;
        m_ImagePortIcon.SetNativeSize();
        m_ImagePortIcon.gameObject.SetActive(true);
        // Set before the tween starts so the ship holds speed 1 until OnComplete clears it.
        m_DurationSailInPort = true;
        m_ImagePortIcon.transform.localPosition = new Vector3(-ScreenWidth(), m_PortOriginPosition.y, m_PortOriginPosition.z);
        m_FriendShips.UpdateFriends(shipInfo.CurrentPort);
        m_ImagePortIcon.transform.DOLocalMove(m_PortOriginPosition, 5f, false)
                    .OnComplete(() =>
                    {
                        ShowPortInfo(true);
                        ShowCollectOrExpressSuccess(true);
                        m_DurationSailInPort = false;
                        if (isNewSailLine)
                        {
                            UIManager.Instance.MainUI.PlayEnterNewPortAnimation();
                        }
                    });
    }

    /// <summary>
    /// Resets the icon to its rest position, then slides it one UI width to the right over 5
    /// seconds and hides it at the end. The ending also clears m_SailStart.
    /// </summary>
    private void PortMoveOutScreen()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        int portId = shipInfo.CurrentPort;

        m_ImagePortIcon.gameObject.SetActive(true);
        m_ImagePortIcon.transform.localPosition = m_PortOriginPosition;
        m_ImagePortIcon.sprite = ConfigLoader.Instance.PortConfig.GetPortConfig(portId).Sprite;
        m_ImagePortIcon.SetNativeSize();
        m_ImagePortIcon.transform.DOKill();
        Vector3 pos = new Vector3(ScreenWidth(), m_PortOriginPosition.y, m_PortOriginPosition.z);
        m_ImagePortIcon.transform.DOLocalMove(pos, 5f, false)
                    .OnComplete(() =>
                    {
                        m_ImagePortIcon.transform.localPosition = m_PortOriginPosition;
                        m_ImagePortIcon.gameObject.SetActive(false);
                        m_SailStart = false;
                    });
        m_FriendShips.UpdateFriends(shipInfo.CurrentPort);
    }

    /// <summary>
    /// Slides the lighthouse right by one UI width with no kill and no completion handler, so it
    /// stays active off to the side until ShowPortInfo later hides it.
    /// </summary>
    private void LightHouseMoveOutScreen()
    {
        m_ImageLightHouse.gameObject.SetActive(true);
        Vector3 pos = new Vector3(ScreenWidth(), m_LightHouseOriginPosition.y, m_LightHouseOriginPosition.z);
        m_ImageLightHouse.transform.DOLocalMove(pos, 5f, false);
    }

    /// <summary>
    /// Arrival animation for NEW routes. It pushes speed 1 at once, slides the lighthouse in from
    /// the left, and on completion shows the Enter button by calling with stopInPort false.
    /// </summary>
    private void LightHouseMoveInScreen()
    {
        UpdateShipMoveSpeed(1.0f);
        m_DurationLightHouseAnimation = true;
        m_ImageLightHouse.gameObject.SetActive(true);
        m_ImageLightHouse.transform.localPosition = new Vector3(-ScreenWidth(), m_LightHouseOriginPosition.y, m_LightHouseOriginPosition.z);
        m_ImageLightHouse.transform.DOKill();
        m_ImageLightHouse.transform.DOLocalMove(m_LightHouseOriginPosition, 5f, false)
                    .OnComplete(() =>
                    {
                        m_DurationLightHouseAnimation = false;
                        ShowCollectOrExpressSuccess(false);
                    });
    }

    #region UI Ops

    /// <summary>
    /// Reads the start flag and initializes before anything reads the model or the cached
    /// references.
    /// </summary>
    protected override void BeforeShowUI(params object[] args)
    {
        ParseParams(args);
        Initialize();
        UIManager.Instance.MainUI.StopPlayFireworks();
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        SinglePortConfig portConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(shipInfo.CurrentPort);
        Area area = ConfigLoader.Instance.AreaConfig.AreaList[portConfig.area];
        // Seeding the status here means Repaint does not treat a sail that was already complete as
        // a fresh arrival and replay the enter-port tween.
        m_CurrentStatus = shipInfo.Status;
        ShowTimerBackground();
        ShowDoubleParticle();
        Repaint();
    }

    /// <summary>
    /// Runs with stopInPort false, so port labels stay hidden; when m_SailStart is set and the ship
    /// is sailing, this starts the leave-port tween.
    /// </summary>
    protected override void AfterShowUI(params object[] args)
    {
        ShowPortInfo();
        ShowCollectOrExpressSuccess(false);
    }

    /// <summary>
    /// The first argument is parsed through its string form, so true or "True" sets the flag. Any
    /// text that does not parse leaves it false, as does having no arguments.
    /// </summary>
    private void ParseParams(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            bool.TryParse(args[0].ToString(), out m_SailStart);
        }
        else
        {
            m_SailStart = false;
        }
    }

    /// <summary>
    /// Called every frame from Update and once from BeforeShowUI; each Show* method below reads the
    /// model afresh.
    /// </summary>
    private void Repaint()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;

        // Fires once, on the frame the model first reports SAIL_COMPLETE after a different status.
        if (m_CurrentStatus != shipInfo.Status && shipInfo.Status == EShipStatus.SAIL_COMPLETE)
        {
            PlayEnterPortAnimation();
        }
        m_CurrentStatus = shipInfo.Status;
        ShowTapPower();
        ShowSeaArea();
        ShowSailTitle();
        ShowRemainTime();
        ExpressTimeUpdate();
        ExpressShipUpdate();
        ShowVideoAndDiamondBtn();
    }

    /// <summary>
    /// Keeps exactly one particle under the container while double income is active, and none
    /// otherwise. The childCount check stops repeated events from stacking instances.
    /// </summary>
    private void ShowDoubleParticle()
    {
        bool doubled = UserInfoModel.Instance.DoubleIncomeEffective();
        if (!doubled)
        {
            VoyageTools.ClearChildren(m_DoubleContainer);
        }
        else
        {
            if (m_DoubleContainer.childCount == 0)
            {
                Transform particle = Instantiate(m_DoubleParticlePrefab);
                particle.SetParent(m_DoubleContainer, false);
            }
        }
    }

    /// <summary>
    /// Plays only when ShowUI was called with a true start flag.
    /// </summary>
    private void PlayLeavePortAnimation()
    {
        if (!m_SailStart)
        {
            return;
        }
        PortMoveOutScreen();
        AudioManager.Instance.PlaySound(NormalSoundType.LeavePort);
    }

    /// <summary>
    /// Regular routes slide the destination port in without the new-port animation; NEW routes show
    /// the lighthouse first. Music and ambience switch to the end port's area.
    /// </summary>
    private void PlayEnterPortAnimation()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        if (shipInfo.CurrentRoute.RouteType != ERouteType.NEW)
        {
            PortMoveInScreen(false);
        }
        else
        {
            LightHouseMoveInScreen();
        }
        SinglePortConfig portConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(shipInfo.CurrentRoute.EndPort);
        Area area = ConfigLoader.Instance.AreaConfig.AreaList[portConfig.area];
        AudioManager.Instance.PlaySound(NormalSoundType.ArrivePort);
        AudioManager.Instance.UpdateMusicAndEnvironment(area);
    }

    /// <summary>
    /// The tap button shows only while SAILING with the TapLottery function unlocked.
    /// </summary>
    private void ShowTapPower()
    {
        if (m_CurrentStatus != EShipStatus.SAILING || !m_TapLotteryFunctionAvailable)
        {
            VoyageTools.SetGameObjectActive(m_BtnTap.gameObject, false);
            return;
        }
        VoyageTools.SetGameObjectActive(m_BtnTap.gameObject, true);
        // The tip hides during incidents and while any tap boost remains, so it returns once
        // ReduceTapSpeed snaps the boost to 0.
        VoyageTools.SetGameObjectActive(m_TextTapTip.gameObject, !m_HideTapTip && m_TapSpeedUp <= 0f);
    }

    /// <summary>
    /// Sets the progress background by route type; route types not listed leave the previous sprite
    /// in place.
    /// </summary>
    private void ShowTimerBackground()
    {
        ERouteType routeType = MainShipModel.Instance.MainShipInfo.CurrentRoute.RouteType;
        switch (routeType)
        {
            case ERouteType.NORMAL:
            case ERouteType.SHORT_DISTANCE_TRADE:
            case ERouteType.LONG_DISTANCE_TRADE:
                m_Progress.GetComponent<Image>().sprite = m_NormalSailTimerBg;
                break;
            case ERouteType.ROUND:
                m_Progress.GetComponent<Image>().sprite = m_RoundSailTimerBg;
                break;
            case ERouteType.NEW:
                m_Progress.GetComponent<Image>().sprite = m_NewSailTimerBg;
                break;
            case ERouteType.RACE:
                m_Progress.GetComponent<Image>().sprite = m_ExpressSailTimerBg;
                break;
        }
    }

    private void ShowRemainTime()
    {
        if (m_CurrentStatus != EShipStatus.SAILING && m_CurrentStatus != EShipStatus.SAIL_PIRATE_ATTACK)
        {
            VoyageTools.SetGameObjectActive(m_TextTimer.gameObject, false);
            // Outside sailing the fill is set to full width and the countdown text is hidden.
            m_Progress.sizeDelta = new Vector2(m_Timer.rect.width, m_Timer.rect.height);
            return;
        }

        VoyageTools.SetGameObjectActive(m_TextTimer.gameObject, true);
        RouteInfo route = MainShipModel.Instance.MainShipInfo.CurrentRoute;
        m_TextTimer.text = HEUtils.GetSecondFormatString(route.SailRemainTime);
        Rect rect = m_Timer.rect;
        // Fill width is the travelled fraction of the bar. Example: TotalDistance 100 and
        // RemainDistance 25 give 0.75 of m_Timer's width.
        m_Progress.sizeDelta = new Vector2(rect.width * (1f - route.RemainDistance / route.TotalDistance), rect.height);
    }

    /// <summary>
    /// Shown only on RACE routes while sailing or under pirate attack. The inner bar fills with the
    /// elapsed share of the express window.
    /// </summary>
    private void ExpressTimeUpdate()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        RouteInfo route = shipInfo.CurrentRoute;
        if (route.RouteType != ERouteType.RACE
            || (shipInfo.Status != EShipStatus.SAILING && shipInfo.Status != EShipStatus.SAIL_PIRATE_ATTACK))
        {
            m_ExpressTimer.gameObject.SetActive(false);
            return;
        }
        m_ExpressTimer.gameObject.SetActive(true);

        long now = HEUtils.GetTimeStamp(false);
        long end = route.ExpressEndTime;
        // The time left until the express deadline, clamped at 0.
        long remaining = end - now;
        remaining = remaining < 0 ? 0 : remaining;

        // The window length is end minus sail start, less the recorded express stop time. Example:
        // start 0, end 600 and stop 100 give 500; at now = 300, remaining is 300 and the fill is 1
        // - 300/500 = 0.4.
        long total = end - route.SailStartTime;
        long stop = route.ExpressStopTime;
        total = total - stop;

        // During an express block, remaining is measured from the block's start time and not from
        // now, so the bar holds still while blocked.
        if (MainShipModel.Instance.IsExpressBlock())
        {
            remaining = end - MainShipModel.Instance.GetSailBlockStartTime();
        }

        Rect timerRect = m_ExpressTimer.rect;
        m_ExpressTimer.Find("ImageProgress").GetComponent<RectTransform>().sizeDelta = new Vector2(timerRect.width * (1.0f - (float)remaining / total), timerRect.height);
    }

    /// <summary>
    /// Manages the rival express ship on RACE routes only; on other routes it is left as it is.
    /// </summary>
    private void ExpressShipUpdate()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        RouteInfo route = shipInfo.CurrentRoute;
        if (route.RouteType == ERouteType.RACE)
        {
            if (shipInfo.Status == EShipStatus.SAILING)
            {
                // The rival appears once the player has covered more than 3 distance units. The
                // activeSelf check makes Show run only once.
                if (route.TotalDistance - route.RemainDistance > 3.0f && m_ExpressShip.gameObject.activeSelf == false)
                {
                    m_ExpressShip.Show(true);
                    
                    m_ExpressShip.SetSpeed(1f, false, true);
                }

                long now = HEUtils.GetTimeStamp(false);
                long end = route.ExpressEndTime;
                long remaining = end - now;
                remaining = remaining < 0 ? 0 : remaining;

                // Unlike ExpressTimeUpdate, this window length does not subtract ExpressStopTime.
                long total = end - route.SailStartTime;
                float timeRatio = 1.0f - (float)remaining / total;
                float distanceRatio = 1.0f - route.RemainDistance / route.TotalDistance;

                // The offset is the gap between the distance share and the time share, times 1000.
                // Example: distance 0.6 and time 0.5 give a diff of 10, and SetOrgPosX receives
                // 100.
                float diff = (distanceRatio - timeRatio) * 100;
                m_ExpressShip.SetOrgPosX(diff * 10);
                m_ExpressShip.SetSpeed(1f, false, false);
            }
            else
            {
                // Any status other than SAILING, including pirate attack, hides the rival.
                if (m_ExpressShip.gameObject.activeSelf)
                    m_ExpressShip.Hide(true);
            }
        }
    }

    /// <summary>
    /// While sailing it names the sea area of the start port for the first half of the route and of
    /// the end port after that.
    /// </summary>
    private void ShowSeaArea()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        RouteInfo current = shipInfo.CurrentRoute;
        if (shipInfo.Status == EShipStatus.SAILING)
        {
            int portID;
            // Example: TotalDistance 100 and RemainDistance 60 are still in the first half, so the
            // start port's area is shown. A start port of 0 always uses the end port.
            if (current.RemainDistance > current.TotalDistance * 0.5f && current.StartPort != 0)//start port is 0 if it's new sail line
            {
                portID = current.StartPort;
            }
            else
            {
                portID = current.EndPort;
            }

            SinglePortConfig portConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(portID);
            string area = ConfigLoader.Instance.AreaConfig.AreaList[portConfig.area].Name;
            m_TextAreaInSailing.text = HESingleton<Localizatron>.Instance.Translate("sea_area", "name", area);
            VoyageTools.SetGameObjectActive(m_TextAreaInSailing.gameObject, true);
        }
        else
        {
            VoyageTools.SetGameObjectActive(m_TextAreaInSailing.gameObject, false);
        }
    }

    /// <summary>
    /// Only SAILING and SAIL_COMPLETE update the title; other statuses leave both texts as they
    /// were.
    /// </summary>
    private void ShowSailTitle()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        if (shipInfo.Status == EShipStatus.SAILING)
        {
            VoyageTools.SetGameObjectActive(m_TextSailComplete.gameObject, false);
            VoyageTools.SetGameObjectActive(m_TextSailTitle.gameObject, true);
            RouteInfo route = shipInfo.CurrentRoute;
            string startPort = route.StartPort == 0 ? string.Empty : ConfigLoader.Instance.PortConfig.GetPortConfig(route.StartPort).Name;
            string endPort = ConfigLoader.Instance.PortConfig.GetPortConfig(route.EndPort).Name;

            // NEW routes show a single localized text and hide the start port, end port and flag
            // children.
            if (route.RouteType == ERouteType.NEW)// new route is not clear
            {
                m_TextSailTitle.text = HESingleton<Localizatron>.Instance.Translate("keyFindingNewPort");
                VoyageTools.ActiveChildren(m_TextSailTitle.transform, false);
            }
            else//normal route
            {
                m_TextSailTitle.text = string.Empty;
                VoyageTools.ActiveChildren(m_TextSailTitle.transform, true);
                m_TextSailTitle.transform.Find("TextStartPort").GetComponent<Text>().text = startPort;
                m_TextSailTitle.transform.Find("TextEndPort").GetComponent<Text>().text = endPort;

                Image flag = m_TextSailTitle.transform.Find("ImageFlag").GetComponent<Image>();
                // With no start port the flag is hidden. ROUND routes, which are not listed in the
                // switch, keep whatever flag sprite was set before.
                if (route.StartPort == 0)//this means is first sail,and show no flag
                {
                    flag.gameObject.SetActive(false);
                }
                else
                {
                    flag.gameObject.SetActive(true);
                    switch (route.RouteType)
                    {
                        case ERouteType.RACE:
                            flag.sprite = m_ExpressSailFlag;
                            break;
                        case ERouteType.NORMAL:
                        case ERouteType.SHORT_DISTANCE_TRADE:
                        case ERouteType.LONG_DISTANCE_TRADE:
                            flag.sprite = m_NormalSailFlag;
                            break;
                    }
                    flag.SetNativeSize();
                }
            }
        }

        // The completion text depends on route type; ROUND and NEW fall through to the default
        // text.
        if (shipInfo.Status == EShipStatus.SAIL_COMPLETE)
        {
            m_TextSailComplete.gameObject.SetActive(true);
            m_TextSailTitle.gameObject.SetActive(false);
            RouteInfo route = shipInfo.CurrentRoute;
            switch (route.RouteType)
            {
                case ERouteType.RACE:
                    m_TextSailComplete.text = HESingleton<Localizatron>.Instance.Translate("keyRaceSailComplete");
                    break;
                case ERouteType.SHORT_DISTANCE_TRADE:
                case ERouteType.LONG_DISTANCE_TRADE:
                    m_TextSailComplete.text = HESingleton<Localizatron>.Instance.Translate("keyTradeSailComplete");
                    break;
                case ERouteType.NORMAL:
                default:
                    m_TextSailComplete.text = HESingleton<Localizatron>.Instance.Translate("keySailComplete");
                    break;
            }
        }
    }

    /// <summary>
    /// Labels show only when stopInPort is true, which is after an arrival tween completes. The
    /// images are laid out by status, and when the ship is sailing this may also start the
    /// leave-port tween.
    /// </summary>
    private void ShowPortInfo(bool stopInPort = false)
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        int portID = shipInfo.CurrentPort;
        SinglePortConfig portConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(portID);
        m_TextArea.text = ConfigLoader.Instance.AreaConfig.AreaList[portConfig.area].Name;
        m_TextPort.text = portConfig.Name;

        m_TextArea.gameObject.SetActive(stopInPort);
        m_TextPort.gameObject.SetActive(stopInPort);

        if (m_CurrentStatus == EShipStatus.SAILING)
        {
            m_ImageLightHouse.gameObject.SetActive(false);
            m_ImagePortIcon.gameObject.SetActive(false);
            if (m_SailStart)
            {
                PlayLeavePortAnimation();
            }
        }
        else if (m_CurrentStatus == EShipStatus.SAIL_COMPLETE)
        {
            // A NEW route that has arrived but not been entered shows the lighthouse at rest;
            // otherwise the port icon is placed at rest with the current port's sprite.
            if (shipInfo.CurrentRoute.RouteType == ERouteType.NEW && !stopInPort)
            {
                m_ImagePortIcon.gameObject.SetActive(false);
                m_ImageLightHouse.gameObject.SetActive(true);
                m_ImageLightHouse.transform.localPosition = m_LightHouseOriginPosition;
            }
            else
            {
                m_ImageLightHouse.gameObject.SetActive(false);
                m_ImagePortIcon.gameObject.SetActive(true);
                m_ImagePortIcon.transform.localPosition = m_PortOriginPosition;
                m_ImagePortIcon.sprite = ConfigLoader.Instance.PortConfig.GetPortConfig(portID).Sprite;
                m_ImagePortIcon.SetNativeSize();
            }
        }
    }

    /// <summary>
    /// Public entry for tap and dash boosts. It adds speed that UpdateShipMoveSpeed picks up and
    /// shows a floating tip with the seconds saved, but this method does not change the route's
    /// remaining time itself.
    /// </summary>
    public void SpeedUp(bool dash = false)
    {
        m_NeedDash = dash;
        // A tap adds 0.5 and a dash adds 10. The dash value goes over the 2 at which the ocean
        // speed stops rising.
        m_TapSpeedUp += dash ? 10f : 0.5f;

        MainShipInfo shipinfo = MainShipModel.Instance.MainShipInfo;
        LevelInfo info = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(shipinfo.Level);
        // Seconds shown are the level's tap value, times the dash bonus for a dash, times the
        // speed-up bonus. Example: tap 2, dash bonus 3 and speed-up bonus 1.5 show "-9SEC".
        float decTime = dash ? info.tap * SkillManager.Instance.GetDashPlus() : info.tap;
        decTime *= SkillManager.Instance.GetSpeedUpPlus();
        // The tip is placed one world unit above the main ship.
        Vector3 pos = m_MainShip.transform.position + Vector3.up * 1;
        UIManager.Instance.FlyTips(string.Format("-{0}SEC", decTime), pos, dash);
        if (dash)
        {
            AudioManager.Instance.PlaySound(NormalSoundType.Cirt);
        }
    }

    private void ShowVideoAndDiamondBtn()
    {
        ShowBtnVideo();
        ShowBtnDiamond();
    }

    /// <summary>
    /// Hidden unless the ship is SAILING, the SailUI function is unlocked and no pirate incident
    /// hides the buttons. It is also hidden on a first sail, where the start port is 0.
    /// </summary>
    private void ShowBtnDiamond()
    {
        if (m_CurrentStatus != EShipStatus.SAILING || !m_SailUIFunctionAvailable || m_HideBtnArea)
        {
            VoyageTools.SetGameObjectActive(m_BtnDiamond.gameObject, false);
            return;
        }

        RouteInfo info = MainShipModel.Instance.MainShipInfo.CurrentRoute;
        if (info.StartPort == 0)
        {
            VoyageTools.SetGameObjectActive(m_BtnDiamond.gameObject, false);
            return;
        }

        VoyageTools.SetGameObjectActive(m_BtnDiamond.gameObject, true);
        PortDistance distanceConfig = ConfigLoader.Instance.PortDistanceConfig.GetDistanceConfig(info.StartPort, info.EndPort);
        // When the route also shows the video button, the diamond button moves 140 to the right so
        // both fit; otherwise it is centered.
        if (distanceConfig.ShowVideoBtn)
        {
            m_BtnDiamond.GetComponent<RectTransform>().anchoredPosition = new Vector2(140f, 179f);
        }
        else
        {
            m_BtnDiamond.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 179f);
        }

        MainShipInfo mainshipInfo = MainShipModel.Instance.MainShipInfo;
        float remainDistance = mainshipInfo.CurrentRoute.RemainDistance;
        float speed = mainshipInfo.Speed;
        // The cost label is worked out again every frame from the same remaining-time formula that
        // UseDiamondCompleteSail charges with.
        int remainSailTime = Mathf.RoundToInt((remainDistance / speed) * 1000);
        long cost = VoyageTools.CalaulateDiamondsCost(remainSailTime);
        m_BtnDiamond.transform.Find("TextCost").GetComponent<Text>().text = VoyageTools.GetFormatNum(cost, true);
    }

    /// <summary>
    /// Shown under the same conditions as the diamond button, plus the route's ShowVideoBtn
    /// setting.
    /// </summary>
    private void ShowBtnVideo()
    {
        if (m_CurrentStatus != EShipStatus.SAILING || !m_SailUIFunctionAvailable || m_HideBtnArea)
        {
            VoyageTools.SetGameObjectActive(m_BtnVideo.gameObject, false);
            return;
        }
        RouteInfo info = MainShipModel.Instance.MainShipInfo.CurrentRoute;
        if (info.StartPort == 0)
        {
            VoyageTools.SetGameObjectActive(m_BtnVideo.gameObject, false);
            return;
        }
        PortDistance distanceConfig = ConfigLoader.Instance.PortDistanceConfig.GetDistanceConfig(info.StartPort, info.EndPort);
        if (!distanceConfig.ShowVideoBtn)
        {
            VoyageTools.SetGameObjectActive(m_BtnVideo.gameObject, false);
            return;
        }
        // Interactivity and the analytics event are set only when the button goes from hidden to
        // shown. Ad readiness is therefore sampled once per appearance, not every frame.
        if (!m_BtnVideo.gameObject.activeSelf)
        {
            VoyageTools.SetGameObjectActive(m_BtnVideo.gameObject, true);
            m_BtnVideo.GetComponent<Button>().interactable = AdManager.Instance.IsVideoReady();
            DCManager.ShowVideoAdsBtn(DCVideoAdsFrom.SailSpeedUp);
        }
    }

    /// <summary>
    /// The popup opens only while this UI is active in the hierarchy.
    /// </summary>
    private void ShowExpressSuccess(float profit)
    {
        if (gameObject.activeInHierarchy)
        {
            UIManager.Instance.ShowUI(EUIType.EXPRESS_SUCCESS_UI, profit);
        }
    }

    private void ShowTaskComplete(float profit)
    {
        if (gameObject.activeInHierarchy)
        {
            UIManager.Instance.ShowUI(EUIType.TASK_ROUTE_COMPLETE_WINDOW, profit);
        }
    }

    /// <summary>
    /// Decides what happens on completion. The button is hidden during a pirate incident and in any
    /// status other than SAIL_COMPLETE; otherwise it gets the Enter or Collect role, or a popup is
    /// shown instead.
    /// </summary>
    private void ShowCollectOrExpressSuccess(bool stopInPort = true)
    {
        if (m_HideBtnArea)
        {
            VoyageTools.SetGameObjectActive(m_BtnCollect.gameObject, false);
            return;
        }
        if (m_CurrentStatus == EShipStatus.SAIL_COMPLETE)
        {
            VoyageTools.SetGameObjectActive(m_BtnCollect.gameObject, true);
            MainShipInfo info = MainShipModel.Instance.MainShipInfo;
            // An arrived NEW route that has not been entered gets the Enter label and calls
            // EnterPort.
            if (info.CurrentRoute.RouteType == ERouteType.NEW && !stopInPort)
            {
                m_BtnCollect.transform.Find("TextEnter").gameObject.SetActive(true);
                m_BtnCollect.transform.Find("TextProfit").gameObject.SetActive(false);
                m_BtnCollect.transform.Find("TextGet").gameObject.SetActive(false);
                var btn = m_BtnCollect.GetComponent<Button>();
                // Clearing listeners before adding one keeps repeated calls from stacking
                // handlers, so a click runs a single action.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(EnterPort);
            }
            else if (info.CurrentRoute.RouteType == ERouteType.RACE && info.CurrentRoute.RaceSuccess())
            {
                // A successful race or a task route hides the button and opens a popup with the
                // profit instead of using the collect flow.
                VoyageTools.SetGameObjectActive(m_BtnCollect.gameObject, false);
                float currentSailProfit = info.CalculateSailProfit(info.CurrentRoute);
                ShowExpressSuccess(currentSailProfit);
            }
            else if (info.CurrentRoute.TaskRoute)
            {
                VoyageTools.SetGameObjectActive(m_BtnCollect.gameObject, false);
                float currentSailProfit = info.CalculateSailProfit(info.CurrentRoute);
                ShowTaskComplete(currentSailProfit);
            }
            else
            {
                // Regular completion shows the profit and binds the button to collect it at the
                // button's position.
                m_BtnCollect.transform.Find("TextEnter").gameObject.SetActive(false);
                m_BtnCollect.transform.Find("TextProfit").gameObject.SetActive(true);
                m_BtnCollect.transform.Find("TextGet").gameObject.SetActive(true);
                double currentSailProfit = info.CalculateSailProfit(info.CurrentRoute);
                m_BtnCollect.transform.Find("TextProfit").GetComponent<Text>().text = VoyageTools.GetFormatNum(currentSailProfit);
                var btn = m_BtnCollect.GetComponent<Button>();
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(CollectProfit);
            }
            // The tutorial hook runs on every pass through the SAIL_COMPLETE branch, whichever
            // case was taken.
            Voyage.Tutorial.TutorialManager.OnShipSailPort();
        }
        else
        {
            VoyageTools.SetGameObjectActive(m_BtnCollect.gameObject, false);
        }
    }

    /// <summary>
    /// Uses the width of this UI's own rect, not the device screen, as the distance for sliding
    /// images off to the side.
    /// </summary>
    private float ScreenWidth()
    {
        return m_Transform.rect.width;
    }
    #endregion

    //incidient
    public void SwitchToStormView()
    {
        // A storm shows its overlay and hides the tap tip but keeps the boost and collect buttons;
        // the change shows on the next Repaint.
        m_ObjIncidentWarning.SetActive(true);
        m_ObjIncidentStorm.SetActive(true);
        m_ObjIncidentPirate.SetActive(false);

        m_HideTapTip = true;
        m_HideBtnArea = false;
    }

    /// <summary>
    /// A pirate incident hides both the tap tip and the whole button area.
    /// </summary>
    public void SwitchToPirateView()
    {
        m_ObjIncidentWarning.SetActive(true);
        m_ObjIncidentPirate.SetActive(true);
        m_ObjIncidentStorm.SetActive(false);

        m_HideTapTip = true;
        m_HideBtnArea = true;
    }

    /// <summary>
    /// Clears all incident overlays and restores the tap tip and buttons.
    /// </summary>
    public void SwitchNormalView()
    {
        m_ObjIncidentWarning.SetActive(false);
        m_ObjIncidentPirate.SetActive(false);
        m_ObjIncidentStorm.SetActive(false);

        m_HideTapTip = false;
        m_HideBtnArea = false;
    }
    //incidient


    public RectTransform GetCollectBtnRectTransform ()
    {
        // Returns null when the collect button is not assigned.
        if(m_BtnCollect == null)
        {
            return null;
        }
        return m_BtnCollect.GetComponent<RectTransform>();
    }
}
