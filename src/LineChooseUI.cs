/*
 * Builds the main ship's route list as one row per route in the model. Each row shows the
 * destination, area, sail time and profit, plus a button that starts sailing. When no new-port
 * route is offered, a preview row for a port still to be unlocked is added. BeforeShowUI asks the
 * model to refresh routes, forcing a refresh when the ship level changed, then ShowRouteGroup
 * clears and rebuilds the rows. The refresh button does the same after charging cash, unless a
 * skill makes refreshing free, and starting a sail updates the model and the main UI and closes
 * the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Voyage.Tutorial;
using System.Linq;

public class LineChooseUI : BaseUI
{
    [SerializeField]
    private Button m_BtnClose;
    [SerializeField]
    private Button m_BtnRouteRefresh;
    [SerializeField]
    private GameObject m_RefreshFreeDisplay;
    [SerializeField]
    private GameObject m_RefreshCostDisplay;
    [SerializeField]
    private RectTransform m_RouteContent;
    [SerializeField]
    private RectTransform m_RoutePrefab;

    /// <summary>
    /// Ship level at the last showing; 0 means the window has not been shown yet, which forces a
    /// route refresh.
    /// </summary>
    private int m_Level;
    /// <summary>
    /// First race-route sail button created while this field is null, exposed read-only through
    /// RaceSailBtn.
    /// </summary>
    private RectTransform m_RaceSailBtn;
    public RectTransform RaceSailBtn
    {
        get
        {
            return m_RaceSailBtn;
        }
    }

    /// <summary>
    /// Cash price of a manual route refresh when the free-refresh skill does not apply.
    /// </summary>
    private static long ROUTE_REFRESH_COST = 50;

    private void Start()
    {
        // 关闭
        m_BtnClose.onClick.AddListener(() =>
        {
            HideUI();
        });

        // 刷新航线
        m_BtnRouteRefresh.onClick.AddListener(() =>
        {
            // Without enough cash the click does nothing at all, with no message and no refresh;
            // with enough cash, 50 is deducted before the list is refreshed.
            if (!HESingleton<SkillManager>.Instance.IsRouteRefreshFree())
            {
                var userCoins = UserInfoModel.Instance.UserInfo.Cash;
                if (userCoins < ROUTE_REFRESH_COST)
                {
                    return;
                }

                // 扣除
                UserInfoModel.Instance.SubtractCash(ROUTE_REFRESH_COST, true);
            }

            // The refresh is followed by a rebuild so the rows match the model's new list.
            MainShipModel.Instance.RefreshRouteList(true);

            // 显示航线
            ShowRouteGroup();
        });
    }

    protected override void BeforeShowUI(params object[] args)
    {
        var level = MainShipModel.Instance.MainShipInfo.Level;
        // Passes true on the first showing or after a level change. For example, a first open at
        // level 3 passes true, reopening at 3 passes false, and reopening at 4 passes true.
        MainShipModel.Instance.RefreshRouteList(m_Level == 0 || level != m_Level);
        m_Level = level;

        // The free or cost label is chosen only here, once per showing, and is not updated by the
        // refresh button.
        if (HESingleton<SkillManager>.Instance.IsRouteRefreshFree())
        {
            m_RefreshFreeDisplay.SetActive(true);
            m_RefreshCostDisplay.SetActive(false);
        }
        else
        {
            m_RefreshFreeDisplay.SetActive(false);
            m_RefreshCostDisplay.SetActive(true);
        }

        // 显示航线
        ShowRouteGroup();
    }

    /// <summary>
    /// 显示航线
    /// </summary>
    private void ShowRouteGroup()
    {
        // All old rows are removed before the rebuild, so each call shows only the current route
        // list.
        VoyageTools.ClearChildrenImmediate(m_RouteContent);

        // 创建航线
        List<RouteInfo> routeList = MainShipModel.Instance.MainShipInfo.RouteList;
        bool findNewRoute = false;
        for (int i = 0; i < routeList.Count; i++)
        {
            CreateRouteItem(routeList[i]);
            if (routeList[i].RouteType == ERouteType.NEW)
            {
                findNewRoute = true;
            }
        }

        // A preview row is added only when no listed route is of type NEW and
        // GetNextTobeUnlockPortList returns entries; the first key it enumerates is the previewed
        // port.
        if (findNewRoute)
        {
            return;
        }

        //已探索完所有港口
        var tobeUnlockPorts = ConfigLoader.Instance.PortConfig.GetNextTobeUnlockPortList();

        if (tobeUnlockPorts.Count == 0)
        {
            return;
        }

        List<int> portIdList = tobeUnlockPorts.Keys.ToList();
        CreateUnlockTipItem(portIdList[0]);
    }

    /// <summary>
    /// 创建探索预告信息.
    /// </summary>
    private void CreateUnlockTipItem(int portId)
    {
        // 添加探索航线
        RectTransform routeItem = Instantiate(m_RoutePrefab);

        // 目标港口
        SinglePortConfig targetPort = ConfigLoader.Instance.PortConfig.GetPortConfig(portId);

        // 设置港口
        routeItem.Find("TextPort").GetComponent<Text>().text = targetPort.Name;

        // 设置区域
        routeItem.Find("TextArea").GetComponent<Text>().text = ConfigLoader.Instance.AreaConfig.AreaList[targetPort.area].Name;

        // 设置航线类型
        routeItem.Find("LineType").Find("LineTypeNew").gameObject.SetActive(true);
        // The preview row carries the NEW badge but has no profit and no sail button, so it cannot
        // be sailed.
        routeItem.Find("LineType").Find("LineTypeRace").gameObject.SetActive(false);
        routeItem.Find("LineType").Find("LineTypeTrade").gameObject.SetActive(false);

        //隐藏收益
        routeItem.Find("TextProfit").gameObject.SetActive(false);
        //隐藏触发按钮
        routeItem.Find("BtnSail").gameObject.SetActive(false);


        //航行时间
        MainShipInfo mainShipInfo = MainShipModel.Instance.MainShipInfo;
        // Sail time comes from a temporary NEW route for the main ship from its current port to
        // the previewed port, passed to the same CalculateSailTime as the real rows.
        long routeTime = mainShipInfo.CalculateSailTime(new RouteInfo(
                             mainShipInfo.GetShipId(),
                             EShipType.MAIN_SHIP,
                             mainShipInfo.CurrentPort,
                             portId,
                             ERouteType.NEW));
        RectTransform timeTrans = routeItem.Find("TextTime") as RectTransform;
        timeTrans.GetComponent<Text>().text = HEUtils.GetShortTimeString(routeTime);

        //等级
        UIManager.Instance.CreateInvestLevelStarList(portId, routeItem.Find("InvestLevel") as RectTransform);

        //解锁提示
        routeItem.Find("TextUnlockTip").gameObject.SetActive(true);
        // The unlock tip fills its level placeholder with the port's limitLevel.
        routeItem.Find("TextUnlockTip").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("sailingui_route_unlock_tip", "level", targetPort.limitLevel.ToString());

        // 绑定父对象
        routeItem.SetParent(m_RouteContent, false);
        // Sibling index 0 places the preview above the route rows already added.
        routeItem.SetSiblingIndex(0);
    }

    /// <summary>
    /// 创建航线
    /// </summary>
    private void CreateRouteItem(RouteInfo route)
    {
        // 添加探索航线
        RectTransform routeItem = Instantiate(m_RoutePrefab);


        int portId = route.EndPort;
        ERouteType routeType = route.RouteType;

        var targetPort = ConfigLoader.Instance.PortConfig.GetPortConfig(portId);

        // 设置港口
        routeItem.Find("TextPort").GetComponent<Text>().text = targetPort.Name;

        // 设置区域
        routeItem.Find("TextArea").GetComponent<Text>().text = ConfigLoader.Instance.AreaConfig.AreaList[targetPort.area].Name;

        // 设置航线类型
        routeItem.Find("LineType").Find("LineTypeNew").gameObject.SetActive(routeType == ERouteType.NEW);
        routeItem.Find("LineType").Find("LineTypeRace").gameObject.SetActive(routeType == ERouteType.RACE);
        // The trade badge covers both short- and long-distance trade routes.
        routeItem.Find("LineType").Find("LineTypeTrade").gameObject.SetActive(routeType == ERouteType.SHORT_DISTANCE_TRADE || routeType == ERouteType.LONG_DISTANCE_TRADE);

        //解锁提示
        routeItem.Find("TextUnlockTip").gameObject.SetActive(false);

        //权限
        UIManager.Instance.CreateInvestLevelStarList(portId, routeItem.Find("InvestLevel") as RectTransform);

        // 航线详情
        MainShipInfo mainShipInfo = MainShipModel.Instance.MainShipInfo;
        long routeTime = mainShipInfo.CalculateSailTime(route);
        RectTransform timeTrans = routeItem.Find("TextTime") as RectTransform;
        timeTrans.GetComponent<Text>().text = HEUtils.GetShortTimeString(routeTime);


        // 收益
        double sailProfit = mainShipInfo.CalculateSailProfit(route);
        string sailProfitStr = VoyageTools.GetFormatNum(sailProfit, false);
        routeItem.Find("TextProfit").GetComponent<Text>().text = sailProfitStr;

        // 探索/航行
        if (routeType == ERouteType.NEW)
        {
            // NEW routes label the button with the "keyFind" text; every other type uses
            // "keySail".
            routeItem.Find("BtnSail").Find("Text").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("keyFind");
        }
        else
        {
            routeItem.Find("BtnSail").Find("Text").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("keySail");
        }

        var btnSail = routeItem.Find("BtnSail").GetComponent<RectTransform>();
        btnSail.gameObject.SetActive(true);
        // The listener captures this row's route, and rows are created fresh on each rebuild, so
        // each button sails only its own route.
        btnSail.GetComponent<Button>().onClick.AddListener(() =>
        {
            StartSail(route);
        });

        // A race button is stored only while the field is null, so later race rows do not replace
        // it.
        if (route.RouteType == ERouteType.RACE && m_RaceSailBtn == null)
        {
            m_RaceSailBtn = btnSail;
        }

        // 绑定父对象
        routeItem.SetParent(m_RouteContent, false);
    }

    /// <summary>
    /// 开始航行
    /// </summary>
    private void StartSail(RouteInfo routeInfo)
    {
        // The model starts sailing first, then the main UI is switched to SAILING, then the window
        // hides.
        MainShipModel.Instance.StartSail(routeInfo);

        // 更新航行状态
        UIManager.Instance.MainUI.MainShipStatusChange(EShipStatus.SAILING, true);

        HideUI();
    }

    public bool IsOpen()
    {
        // activeSelf checks only this object, not whether its parents are active.
        return gameObject.activeSelf;
    }
}
