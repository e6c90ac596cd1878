using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main ship: its routes, its voyage and its exploring. A voyage moves on the time stamps of
/// its route: each Update takes speed times the time since RouteInfo.LastBalanceTime off the
/// remaining distance, so the time the game was closed counts too, while a blocked voyage stands.
/// </summary>
public class MainShipModel : AbstractModel
{
    // The most routes the route list offers at once.
    private const int ROUTE_NUM = 4;

    [SerializeField]
    private MainShipInfo m_MainShipInfo;

    // A block lasts while an incident waits for the player, so it is not saved: a restart sails on.
    private bool m_SailBlock;
    private long m_SailBlockStartTime;

    public MainShipModel()
    {
    }

    //默认实现
    public static MainShipModel Instance
    {
        get
        {
            return GetInstance<MainShipModel>();
        }
    }

    public MainShipInfo MainShipInfo
    {
        get { return m_MainShipInfo; }
    }

    #region Overrides of AbstractModel
    /// <summary>
    /// A new game has the ship idle at the first port of the config; TutorialManager then sends it
    /// from port 0. The ship's level and id follow the player's level.
    /// </summary>
    public override void AfterLoad()
    {
        if (m_MainShipInfo == null)
        {
            int firstPort = ConfigLoader.Instance.PortConfig.ItemList[0].id;
            m_MainShipInfo = new MainShipInfo();
            m_MainShipInfo.ShipType = EShipType.MAIN_SHIP;
            m_MainShipInfo.Status = EShipStatus.IDLE;
            m_MainShipInfo.CurrentPort = firstPort;
            m_MainShipInfo.CurrentRoute = new RouteInfo(0, EShipType.MAIN_SHIP, firstPort, firstPort, ERouteType.NORMAL);
            SetDataModified();
        }
        OnUserLevelChanged();
        RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_LEVEL_CHANGED, OnUserLevelChanged);
    }

    public override void OnApplicationPause(bool paused) { }

    public override void Update()
    {
        if (m_MainShipInfo.Status != EShipStatus.SAILING || m_SailBlock)
        {
            return;
        }
        RouteInfo route = m_MainShipInfo.CurrentRoute;
        long now = HEUtils.GetTimeStamp(false);
        float speed = m_MainShipInfo.Speed;
        float distance = speed * (now - route.LastBalanceTime) / 1000f;
        if (distance < route.RemainDistance)
        {
            route.RemainDistance -= distance;
            route.LastBalanceTime = now;
            SetDataModified();
            return;
        }
        // The voyage ended when the remaining distance ran out, which may be before now.
        SailComplete(route.LastBalanceTime + Convert.ToInt64(Math.Max(route.RemainDistance, 0f) / speed * 1000));
    }
    #endregion

    private void OnUserLevelChanged()
    {
        int level = UserInfoModel.Instance.UserInfo.Level;
        int shipId = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(level).mainShipId;
        if (m_MainShipInfo.Level == level && m_MainShipInfo.ShipId == shipId)
        {
            return;
        }
        m_MainShipInfo.Level = level;
        m_MainShipInfo.ShipId = shipId;
        SetDataModified();
    }

    /// <summary>
    /// Offers routes from the current port to the unlocked ports (limitLevel up to the ship's
    /// level): a NEW route to the first port not reached yet, a race and normal or trade routes
    /// (short in the port's area, long to another area; only from a port with a specialty). An
    /// unforced call keeps a list made at this port.
    /// </summary>
    public void RefreshRouteList(bool force)
    {
        List<RouteInfo> routeList = m_MainShipInfo.RouteList;
        int currentPort = m_MainShipInfo.CurrentPort;
        if (!force && routeList.Count > 0 && routeList[0].StartPort == currentPort)
        {
            return;
        }
        routeList.Clear();
        SinglePortConfig startConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(currentPort);
        List<SinglePortConfig> targets = new List<SinglePortConfig>();
        SinglePortConfig newPort = null;
        foreach (SinglePortConfig port in ConfigLoader.Instance.PortConfig.ItemList)
        {
            if (port.id == currentPort || port.limitLevel > m_MainShipInfo.Level)
            {
                continue;
            }
            if (newPort == null && !PortModel.Instance.GetPortInfo(port.id).Reached)
            {
                newPort = port;
                AddRoute(port.id, ERouteType.NEW);
                continue;
            }
            // Shuffled in as they come, so each refresh offers other ports.
            targets.Insert(UnityEngine.Random.Range(0, targets.Count + 1), port);
        }
        for (int i = 0; i < targets.Count && routeList.Count < ROUTE_NUM; i++)
        {
            ERouteType type = ERouteType.NORMAL;
            if (i == 0)
            {
                type = ERouteType.RACE;
            }
            else if (startConfig.specialtyId != 0 && UnityEngine.Random.Range(0, 2) == 0)
            {
                type = targets[i].area == startConfig.area ? ERouteType.SHORT_DISTANCE_TRADE : ERouteType.LONG_DISTANCE_TRADE;
            }
            AddRoute(targets[i].id, type);
        }
        SetDataModified();
    }

    private void AddRoute(int endPort, ERouteType type)
    {
        int startPort = m_MainShipInfo.CurrentPort;
        RouteInfo route = new RouteInfo(m_MainShipInfo.GetShipId(), EShipType.MAIN_SHIP, startPort, endPort, type);
        route.TotalDistance = ConfigLoader.Instance.PortDistanceConfig.GetPortDistance(EShipType.MAIN_SHIP, startPort, endPort);
        route.RemainDistance = route.TotalDistance;
        m_MainShipInfo.RouteList.Add(route);
    }

    /// <summary>
    /// Sets sail on the route now; its basic profit is fixed at the start, and a race gets the
    /// deadline it must beat. The next port offers new routes.
    /// </summary>
    public void StartSail(RouteInfo routeInfo)
    {
        long now = HEUtils.GetTimeStamp(false);
        if (routeInfo.TotalDistance <= 0)
        {
            routeInfo.TotalDistance = ConfigLoader.Instance.PortDistanceConfig.GetPortDistance(EShipType.MAIN_SHIP, routeInfo.StartPort, routeInfo.EndPort);
        }
        routeInfo.RemainDistance = routeInfo.TotalDistance;
        routeInfo.SailStartTime = now;
        routeInfo.LastBalanceTime = now;
        routeInfo.SailCompleteTime = 0;
        routeInfo.ExpressStopTime = 0;
        routeInfo.ExpressEndTime = routeInfo.RouteType == ERouteType.RACE ? now + routeInfo.GetExpressCostTime() : 0;
        routeInfo.BasicProfit = routeInfo.TotalDistance * m_MainShipInfo.Load;
        routeInfo.TriggedEvents = new List<EEvent>();
        m_MainShipInfo.CurrentRoute = routeInfo;
        m_MainShipInfo.RouteList.Clear();
        m_SailBlock = false;
        ChangeStatus(EShipStatus.SAILING);
    }

    /// <summary>
    /// Ends the voyage now (paid with diamonds or a video).
    /// </summary>
    public void CompleteSail()
    {
        SailComplete(HEUtils.GetTimeStamp(false));
    }

    /// <summary>
    /// The ship lies at the end port with its income waiting; race and trade voyages are counted.
    /// </summary>
    private void SailComplete(long completeTime)
    {
        RouteInfo route = m_MainShipInfo.CurrentRoute;
        route.RemainDistance = 0;
        route.LastBalanceTime = completeTime;
        route.SailCompleteTime = completeTime;
        m_MainShipInfo.CurrentPort = route.EndPort;
        m_SailBlock = false;
        if (route.RouteType == ERouteType.RACE)
        {
            UserInfoModel.Instance.UserInfo.MainShipRaceSailCount++;
            UserInfoModel.Instance.SetDataModified();
        }
        else if (route.RouteType == ERouteType.SHORT_DISTANCE_TRADE || route.RouteType == ERouteType.LONG_DISTANCE_TRADE)
        {
            UserInfoModel.Instance.UserInfo.MainShipTradeSailCount++;
            UserInfoModel.Instance.SetDataModified();
        }
        ChangeStatus(EShipStatus.SAIL_COMPLETE);
    }

    public void ChangeStatus(EShipStatus status)
    {
        m_MainShipInfo.Status = status;
        SetDataModified();
        DispatchEvent(EMainShipModelEvent.STATUS_CHANGED);
    }

    /// <summary>
    /// Stops the voyage from time (a time stamp in ms, 0 for now) until RestartSail.
    /// </summary>
    public void BlockSail(bool block, long time = 0)
    {
        if (!block)
        {
            RestartSail(time);
            return;
        }
        if (m_SailBlock)
        {
            return;
        }
        m_SailBlock = true;
        m_SailBlockStartTime = time == 0 ? HEUtils.GetTimeStamp(false) : time;
    }

    /// <summary>
    /// Sails on from time (ms, 0 for now). A race's deadline moves on by the time it stood, which
    /// ExpressStopTime keeps.
    /// </summary>
    public void RestartSail(long time = 0)
    {
        if (!m_SailBlock)
        {
            return;
        }
        long now = time == 0 ? HEUtils.GetTimeStamp(false) : time;
        RouteInfo route = m_MainShipInfo.CurrentRoute;
        if (route.RouteType == ERouteType.RACE)
        {
            route.ExpressEndTime += now - m_SailBlockStartTime;
            route.ExpressStopTime += now - m_SailBlockStartTime;
        }
        route.LastBalanceTime = now;
        m_SailBlock = false;
        SetDataModified();
    }

    public bool IsSailBlock()
    {
        return m_SailBlock;
    }

    public bool IsExpressBlock()
    {
        return m_SailBlock && m_MainShipInfo.CurrentRoute.RouteType == ERouteType.RACE;
    }

    public long GetSailBlockStartTime()
    {
        return m_SailBlockStartTime;
    }

    /// <summary>
    /// Records an incident that took effect on this route; a storm or a pirate attack is announced.
    /// </summary>
    public void EventEffected(EEvent eventName)
    {
        m_MainShipInfo.CurrentRoute.TriggedEvents.Add(eventName);
        SetDataModified();
        if (eventName == EEvent.STORM_EVENT)
        {
            DispatchEvent(EMainShipModelEvent.STORM_HAPPENED);
        }
        else if (eventName == EEvent.PIRATE_ATTACK_EVENT)
        {
            DispatchEvent(EMainShipModelEvent.PRIATE_HAPPENED);
        }
    }

    /// <summary>
    /// The storm of this route is over.
    /// </summary>
    public void StormEnd()
    {
        m_MainShipInfo.CurrentRoute.StormInfo = null;
        SetDataModified();
        DispatchEvent(EMainShipModelEvent.STORM_END);
    }

    public void StartExplore(int way)
    {
        m_MainShipInfo.ChoseExploreRouteId = way;
        m_MainShipInfo.CurrentExploreProgress = 0;
        ChangeStatus(EShipStatus.EXPLORING);
    }

    /// <summary>
    /// Back to idle; a second call (the return button, then the screen's change) does nothing.
    /// </summary>
    public void ExploreComplete()
    {
        if (m_MainShipInfo.Status != EShipStatus.EXPLORING)
        {
            return;
        }
        m_MainShipInfo.CurrentExploreProgress = 0;
        ChangeStatus(EShipStatus.IDLE);
    }
}
