/*---------------------------------------------
 * 文件说明: 底部快捷菜单
 *--------------------------------------------*/

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Bottom quick menu and top status bar. It switches between four main screens, shows cash,
/// diamonds, level and experience, and shows red tip dots. The dots are checked each frame in
/// LateUpdate or refreshed by model events.
/// </summary>
public class MainMenuUI : BaseUI {

    #region 底部菜单按钮
    [SerializeField]
    private GameObject m_TopArea;
    [SerializeField]
    private GameObject m_BottomBtns;

    [SerializeField]
    private Button m_BtnMain;
    [SerializeField]
    private Button m_BtnShipGroup;
    [SerializeField]
    private Button m_BtnPortList;
    [SerializeField]
    private Button m_BtnSailors;
    [SerializeField]
    private Button m_BtnSetting;
    [SerializeField]
    private Button m_BtnLeaderboard;
    [SerializeField]
    private Button m_BtnShop;
    [SerializeField]
    private Button m_BtnStat;

    public RectTransform BtnMain
    {
        get { return m_BtnMain.GetComponent<RectTransform>(); }
    }

    [SerializeField]
    private Text m_TextDiamonds;
    [SerializeField]
    private Text m_TextCash;
    [SerializeField]
    private Text m_TextLevel;

    #endregion

    #region 状态Tips
    GameObject m_MainShipStatusTip;

    GameObject m_ShipGroupStatusTip;

    GameObject m_ShipSailorStatusTip;

    GameObject m_PortStatusTip;
    #endregion


    

    [SerializeField]
    private Sprite m_NormalBottomMenuFrame;
    [SerializeField]
    private Sprite m_SelectedBottomMenuFrame;


    /// <summary>
    /// -1 means no menu is selected yet, so the first SwitchToIndex call always navigates.
    /// </summary>
    private int m_CurrentIndex = -1;


    private bool m_TopAvailable;
    private bool m_BottomAvailable;
    /// <summary>
    /// Holds an index requested before Start has run. Start passes it to SwitchToIndex, and the
    /// index then resets to 0.
    /// </summary>
    private int m_DefaultIndex;

    private bool m_Loaded = false;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static MainMenuUI Instance { get; private set; }

    void Awake()
    {
        m_Transform = gameObject.GetComponent<RectTransform>();
        Instance = this;
    }
    // Use this for initialization
    void Start () {
        // Splits the panel width evenly over four slots; a 720-wide panel gives each bottom child
        // a width of 180 and keeps its height.
        float screenWidth = m_Transform.rect.width;//鲁棒性代码_Robust coding
        var btnSize = screenWidth / 4 ;
        RectTransform bottomMenu = m_Transform.Find("BottomBtns") as RectTransform;
        var btnCount = bottomMenu.childCount;
        for (int i = 0; i < btnCount; i++)
        {
            var rect = bottomMenu.GetChild(i) as RectTransform;
            rect.sizeDelta = new Vector2(btnSize, rect.sizeDelta.y); 
        }

		// Each of these buttons needs an "ImageTip" child. If one is missing, Find returns null
		// and reading .gameObject throws.
		m_ShipSailorStatusTip = m_BtnSailors.transform.Find("ImageTip").gameObject;
        m_ShipGroupStatusTip = m_BtnShipGroup.transform.Find("ImageTip").gameObject;
        m_MainShipStatusTip = m_BtnMain.transform.Find("ImageTip").gameObject;
		m_PortStatusTip = m_BtnPortList.transform.Find ("ImageTip").gameObject;

        BindBtnClickEvent();
        // Fills the texts once. The listeners below then keep them current; a cash change also
        // refreshes the level display.
        ShowCashNum();
        ShowDiamondNum();
        ShowLevelInfo();

        AreaPortInvestAwardTip();

        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_CASH_CHANGED, ShowCashNum);
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_CASH_CHANGED, ShowLevelInfo);
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_LEVEL_CHANGED, ShowLevelInfo);
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_DIAMOND_CHANGED, ShowDiamondNum);
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, AreaPortInvestAwardTip);
		AbstractModel.RegisterEventListener<AreaModel, EAreaModelEvent>(EAreaModelEvent.AREA_PORT_INVEST_AWARD_CAN_ACCEPT, AreaPortInvestAwardTip);

        // m_Loaded must be true before SwitchToIndex runs, or the call would only store the index
        // again instead of navigating.
        m_Loaded = true;

        SwitchToIndex(m_DefaultIndex);

        
        Voyage.Tutorial.TutorialManager.OnMainMenuUILoaded();
    }

    /// <summary>
    /// 绑定底部菜单按钮点击事件
    /// </summary>
    void BindBtnClickEvent()
    {
        m_BtnMain.onClick.AddListener(delegate()
        {
            GoHomePage();
        });

        m_BtnShipGroup.onClick.AddListener(delegate()
        {
            ShowShipGroupUI();
            
        });

        m_BtnPortList.onClick.AddListener(delegate()
        {
            ShowPortListUI();
        });

        m_BtnSailors.onClick.AddListener(delegate()
        {
            ShowSailorsUI();
        });

        m_BtnLeaderboard.onClick.AddListener(delegate()
        {
            UIManager.Instance.ShowUI(EUIType.LEADERBOARD_UI);
        });

        m_BtnStat.onClick.AddListener(delegate()
        {
            UIManager.Instance.ShowUI(EUIType.STAT_UI);
        });

        m_BtnSetting.onClick.AddListener(delegate()
        {
            UIManager.Instance.ShowUI(EUIType.SETTING_UI);
        });

        m_BtnShop.onClick.AddListener(delegate()
        {
            UIManager.Instance.ShowUI(EUIType.SHOP_UI);
        });
    }

    /// <summary>
    /// The tip dots and the pirate-attack slide are updated only while the bottom banner is
    /// available, so m_CurrentStatus stays stale otherwise.
    /// </summary>
    void LateUpdate()
    {
        if (!m_BottomAvailable)
        {
            return;
        }
        SailorCanEmployTip();
        ShipGroupBtnTip();
        MainShipBtnTip();
        HideMainMenuOnPirateAttack();
    }

    void ShowCashNum()
    {
        var userInfo = UserInfoModel.Instance.UserInfo;
        m_TextCash.text = VoyageTools.GetFormatNum(userInfo.Cash,false);
    }

    void ShowDiamondNum()
    {
        var userInfo = UserInfoModel.Instance.UserInfo;
        m_TextDiamonds.text = userInfo.Diamonds.ToString();
    }

    [SerializeField]
    private Image m_ExpProgress;

    /// <summary>
    /// 0 means no level has been shown yet, so the first ShowLevelInfo call records the level
    /// without opening the level-up window.
    /// </summary>
    private int m_CacheLevel;
    private void ShowLevelInfo()
    {
        var level = UserInfoModel.Instance.UserInfo.Level;
        var exp = UserInfoModel.Instance.UserInfo.Exp;
        m_TextLevel.text = Localizatron.Instance.Translate("menuui_user_level", "level", level.ToString());
        // A level change after the first call opens the level-up window with the old and the new
        // level.
        if (m_CacheLevel != level && m_CacheLevel != 0)
        {
            UIManager.Instance.ShowUI(EUIType.LEVEL_UP_UI, m_CacheLevel, level);
        }

        UserLevelConfig config = ConfigLoader.Instance.UserLevelConfig;
        var levelInterval = config.GetLevelConfig(level).exp;
        // The exp values act as cumulative thresholds. If level 3 needs 300, level 2 needs 150 and
        // the player has 240, the interval is 150 and 60 remains, so the fill is 1 - 60/150 = 0.6.
        // Level 1 uses its whole threshold as the interval.
        levelInterval = level == 1 ? levelInterval : levelInterval - config.GetLevelConfig(level-1).exp;
        var levelIntervalLeft = config.GetLevelConfig(level).exp - exp;
        m_ExpProgress.fillAmount = 1 - (float)levelIntervalLeft / levelInterval;
        m_CacheLevel = level;
    }

    /// <summary>
    /// 造访海盗时底部菜单栏向下退去
    /// </summary>
    EShipStatus m_CurrentStatus;
    /// <summary>
    /// Acts only when the ship's status differs from the last one seen. During a pirate attack the
    /// bottom bar slides down by 100 over 0.5 s; any other status slides it back to zero. DOKill
    /// stops a slide already in progress, so two slides never run at once.
    /// </summary>
    private void HideMainMenuOnPirateAttack()
    {
        EShipStatus status = MainShipModel.Instance.MainShipInfo.Status;
        if (m_CurrentStatus == status)
            return;

        if (status == EShipStatus.SAIL_PIRATE_ATTACK)
        {
            m_Transform.Find("BottomBtns").DOKill();
            m_Transform.Find("BottomBtns").DOLocalMove(new Vector3(0.0f, -100.0f, 0.0f), 0.5f);
        }
        else
        {
            m_Transform.Find("BottomBtns").DOKill();
            m_Transform.Find("BottomBtns").DOLocalMove(Vector3.zero, 0.5f);
        }

        m_CurrentStatus = status;
    }

    /// <summary>
    /// 回到主页
    /// </summary>
    void GoHomePage()
    {
        // Navigation is blocked during a pirate attack. The check relies on m_CurrentStatus, which
        // only LateUpdate refreshes.
        if (m_CurrentStatus == EShipStatus.SAIL_PIRATE_ATTACK)
            return;

        // Menu indices 0–3 are child positions under "BottomBtns", as used by ChangeCurrentMenu.
        ChangeCurrentMenu(0);
        UIManager.Instance.ShowUI(EUIType.MAIN_UI);
    }

    void ShowShipGroupUI()
    {
        if (m_CurrentStatus == EShipStatus.SAIL_PIRATE_ATTACK)
            return;
        ChangeCurrentMenu(1);
        UIManager.Instance.ShowUI(EUIType.SHIP_LIST_UI);
    }

    void ShowPortListUI()
    {
        if (m_CurrentStatus == EShipStatus.SAIL_PIRATE_ATTACK)
            return;
        ChangeCurrentMenu(2);
        UIManager.Instance.ShowUI(EUIType.MAIN_PORT_LIST_UI);
    }

    void ShowSailorsUI()
    {
        if (m_CurrentStatus == EShipStatus.SAIL_PIRATE_ATTACK)
            return;
        ChangeCurrentMenu(3);
        UIManager.Instance.ShowUI(EUIType.MAIN_SAILOR_UI);
    }

    #region 红点小Tip

    /// <summary>
    /// 船员雇佣小Tip
    /// </summary>
    private void SailorCanEmployTip()
    {
        // The sailor tab's dot shows while at least one title award can be collected.
        VoyageTools.SetGameObjectActive(m_ShipSailorStatusTip, UserInfoModel.Instance.GetAwardAbleTitleAmout() > 0);
    }

    void AreaPortInvestAwardTip()
    {
        // Without the TitleTab function the port dot stays hidden. Otherwise it shows as soon as
        // any configured area has investment prestige levels waiting to be accepted.
        var available = UserInfoModel.Instance.IsFunctionAvailable(EFunction.TitleTab);
        if (!available)
        {
            VoyageTools.SetGameObjectActive(m_PortStatusTip, false);
            return;
        }

        var list = ConfigLoader.Instance.AreaConfig.AreaList;
        foreach (var areaId in list.Keys)
        {
            if (AreaModel.Instance.GetAreaInfo(areaId).investCanAcceptPrestigeLevels.Count >0 )
            {
                VoyageTools.SetGameObjectActive(m_PortStatusTip, true);
                return;
            }
        }
        VoyageTools.SetGameObjectActive(m_PortStatusTip, false);
    }

    /// <summary>
    /// 战船列表按钮的小Tip
    /// </summary>
    private void ShipGroupBtnTip()
    {
        // Checks in order and stops at the first hit: a ship with BUILD_COMPLETE status,
        // uncollected profit on a ship not in auto mode, a ship that can be built, and finally an
        // employable sailor.
        List<ShipInfo> infoList = ShipModel.Instance.ShipList;
        foreach (var shipInfo in infoList)
        {
            if (shipInfo.Status == EShipStatus.BUILD_COMPLETE)
            {
                VoyageTools.SetGameObjectActive(m_ShipGroupStatusTip, true);
                return;
            }

            if (shipInfo.WaitCollectProfit > 0 && !shipInfo.AutoMode)
            {
                VoyageTools.SetGameObjectActive(m_ShipGroupStatusTip, true);
                return;
            }
        }

        var hasShipCanBuild = ShipModel.Instance.HasShipCanBuild();
        if (hasShipCanBuild)
        {
            VoyageTools.SetGameObjectActive(m_ShipGroupStatusTip, true);
            return;
        }

        VoyageTools.SetGameObjectActive(m_ShipGroupStatusTip, HasSailorCanEmploy());
    }

    /// <summary>
    /// 是否有船员可以雇佣
    /// </summary>
    /// <returns></returns>
    bool HasSailorCanEmploy()
    {
        // A sailor counts only when its owner ship exists, it has never been employed
        // (EmployedTime of 0 or less), and its unlock condition is met. The first such sailor
        // returns true.
        var npcs = ConfigLoader.Instance.NpcConfig.ItemList;
        var shipModel = ShipModel.Instance;
        for (int i = 0; i < npcs.Count; i++)
        {
            var npc = npcs[i];
            var sailorId = npc.id;
            ShipInfo shipinfo = shipModel.GetShipInfo(npc.ownerShip);
            if (shipinfo == null)
                continue;

            var sailorInfo = SailorModel.Instance.GetSailorInfo(npc.id);

            if (sailorInfo.EmployedTime > 0)
                continue;

            if (!SailorModel.SailorUnlockConditionReached(sailorId))
                continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// 主船Tip
    /// </summary>
    void MainShipBtnTip()
    {
        var mainShipInfo = MainShipModel.Instance.MainShipInfo;
        // The main-ship dot shows only when the main ship's status is SAIL_COMPLETE.
        bool isShow = mainShipInfo.Status == EShipStatus.SAIL_COMPLETE;
        VoyageTools.SetGameObjectActive(m_MainShipStatusTip, isShow);
    }

    #endregion

    /// <summary>
    /// 改变当前菜单
    /// </summary>
    /// <param name="index"></param>
    public void ChangeCurrentMenu(int index)
    {
        // The chosen child gets the selected frame and its Button is disabled, so pressing the
        // current tab again does nothing. Every other child is reset. An index outside the child
        // range leaves all tabs normal.
        Transform bottomBtns = m_Transform.Find("BottomBtns");
        int menuCount = bottomBtns.childCount;
        for (int i = 0; i < menuCount; ++i)
        {
            Transform t = bottomBtns.GetChild(i);
            if (i == index)
            {
                t.GetComponent<Image>().sprite = m_SelectedBottomMenuFrame;
                t.GetComponent<Button>().enabled = false;
            }
            else
            {
                t.GetComponent<Image>().sprite = m_NormalBottomMenuFrame;
                t.GetComponent<Button>().enabled = true;
            }

        }
        
        m_CurrentIndex = index;
    }

    [SerializeField]
    private Transform m_SailorEmployAnimation;
    [SerializeField]
    private Transform m_SailorEmployAnimationDest;

    /// <summary>
    /// Reuses a single image. It jumps to the given position at scale 2, then after the delay flies
    /// to the destination with an InBack ease and shrinks to 0.5 over 0.5 s, and hides itself when
    /// the move completes. DOKill drops any run still in progress.
    /// </summary>
    public void SailorEmployAnimate(int sailorId, Vector3 position,float delay = 0.0f)
    {
        m_SailorEmployAnimation.GetComponent<Image>().sprite = ConfigLoader.Instance.NpcConfig.GetNPCConfig(sailorId).Sprite;
        m_SailorEmployAnimation.position = position;
        m_SailorEmployAnimation.localScale = new Vector3(2.0f, 2.0f, 2.0f);

        m_SailorEmployAnimation.gameObject.SetActive(true);
        m_SailorEmployAnimation.DOKill();

        var destination = m_SailorEmployAnimationDest.position;
        m_SailorEmployAnimation.DOMove(destination, 0.5f).SetEase(Ease.InBack).SetDelay(delay).OnComplete(()=>{
            m_SailorEmployAnimation.gameObject.SetActive(false);
        });
        m_SailorEmployAnimation.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).SetDelay(delay);
    }

    [SerializeField]
    private Transform m_TreasureExploredAnimate;
    [SerializeField]
    private Transform m_TreasureExploredAnimateDest;

    /// <summary>
    /// Same flight as SailorEmployAnimate, but it uses the treasure goods' sprite and a separate
    /// image and destination.
    /// </summary>
    public void TreasureExploredAnimate(int treasureId, Vector3 position, float delay = 0.0f)
    {
        m_TreasureExploredAnimate.GetComponent<Image>().sprite = ConfigLoader.Instance.GoodsConfig.GetGoodsConfig(treasureId).Sprite;
        m_TreasureExploredAnimate.position = position;
        m_TreasureExploredAnimate.localScale = new Vector3(2.0f, 2.0f, 2.0f);

        m_TreasureExploredAnimate.gameObject.SetActive(true);
        m_TreasureExploredAnimate.DOKill();

        var destination = m_TreasureExploredAnimateDest.position;
        m_TreasureExploredAnimate.DOMove(destination, 0.5f).SetEase(Ease.InBack).SetDelay(delay).OnComplete(() => {
            m_TreasureExploredAnimate.gameObject.SetActive(false);
        });
        m_TreasureExploredAnimate.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).SetDelay(delay);
    }

    /// <summary>
    /// Shows or hides the bottom buttons according to BottomBanner. Without TopBanner the top
    /// area's anchored y is set to its own height, for example 120 for a 120-high area; with it, y
    /// is 0.
    /// </summary>
    void UpdateFunctionList()
    {
        m_TopAvailable = UserInfoModel.Instance.IsFunctionAvailable(EFunction.TopBanner);
        m_BottomAvailable = UserInfoModel.Instance.IsFunctionAvailable(EFunction.BottomBanner);

        m_BottomBtns.SetActive(m_BottomAvailable);

        var rect = m_TopArea.GetComponent<RectTransform>();
        var size = rect.sizeDelta;
        if (m_TopAvailable)
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0.0f);
            
        }else
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, size.y);
        }
    }

    /// <summary>
    /// Listens for function-list changes only while enabled; OnDisable removes the listener. The
    /// listeners added in Start stay until OnDestroy.
    /// </summary>
    void OnEnable()
    {
        UpdateFunctionList();
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, UpdateFunctionList);
    }
    void OnDestroy()
    {
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_CASH_CHANGED, ShowCashNum);
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_CASH_CHANGED, ShowLevelInfo);
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_LEVEL_CHANGED, ShowLevelInfo);
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_DIAMOND_CHANGED, ShowDiamondNum);
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, AreaPortInvestAwardTip);
        AbstractModel.UnRegisterEventListener<AreaModel, EAreaModelEvent>(EAreaModelEvent.AREA_PORT_INVEST_AWARD_CAN_ACCEPT, AreaPortInvestAwardTip);
    }
    void OnDisable()
    {
        if(UserInfoModel.Instance != null)
        {
            AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, UpdateFunctionList);
        }
    }
    /// <summary>
    /// Before Start this only stores the index. Afterwards it navigates when the index differs from
    /// the current one; any index other than 1–3 goes home. The stored default is then reset to 0.
    /// </summary>
    public void SwitchToIndex(int index)
    {
        if (m_Loaded)
        {
            if (index != m_CurrentIndex)
            {
                switch (index)
                {
                    case 1:
                        ShowShipGroupUI();
                        break;
                    case 2:
                        ShowPortListUI();
                        break;
                    case 3:
                        ShowSailorsUI();
                        break;
                    default:
                        GoHomePage();
                        break;
                }
            }
            m_DefaultIndex = 0;
        }
        else
        {
            m_DefaultIndex = index;
        }
    }

    public bool IsLoaded()
    {
        return m_Loaded;
    }

    /// <summary>
    /// Returns null when the ship-group button is not assigned.
    /// </summary>
    public RectTransform GetShipBtnGroup(){
        if(m_BtnShipGroup == null){
            return null;
        }

        return m_BtnShipGroup.GetComponent<RectTransform>();
    }
}
