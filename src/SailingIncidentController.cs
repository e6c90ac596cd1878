using System;

/// <summary>
/// One incident at sea. The manager triggers it (AfterTrigger) and ends it (BeforeEnd); an incident
/// that is not instant is in progress in between. While the sailing screen is shown it is enabled,
/// and Restore brings back an incident that the route keeps.
/// </summary>
public abstract class SailingIncidentController
{
    public EEvent eventName;

    protected SailingIncidentInfo config;

    protected SailingIncidentController(EEvent eventName)
    {
        this.eventName = eventName;
        config = GetSailingIncidentInfoByEEvent(eventName);
    }

    public bool InProgress { get; protected set; }

    protected SailingIncidentParamConfig ParamConfig
    {
        get { return SailingIncidentManager.Instance.ParamConfig; }
    }

    protected SailIncidentViewCreator SailIncidentViewCreator
    {
        get { return UIManager.Instance.MainUI.Sail.SailIncidentViewCreator; }
    }

    protected NormalSailing NormalSailing
    {
        get { return UIManager.Instance.MainUI.Sail.NormalSailing; }
    }

    protected SailingIncidentInfo GetSailingIncidentInfoByEEvent(EEvent eventName)
    {
        return SailingIncidentManager.Instance.IncidentConfig.GetConfigByEEvent(eventName);
    }

    public void Trigger()
    {
        InProgress = !config.isInstant;
        AfterTrigger();
    }

    /// <summary>
    /// Ending an incident that is not in progress does nothing.
    /// </summary>
    public void End()
    {
        if (!InProgress)
        {
            return;
        }
        InProgress = false;
        BeforeEnd();
    }

    protected void IncidentEnd()
    {
        SailingIncidentManager.Instance.EndIncidentEvent(eventName);
    }

    public void Enable()
    {
        BeforeEnable();
        Restore();
    }

    public void Disable()
    {
        BeforeHide();
        BeforeDisable();
    }

    /// <summary>
    /// The incident's limits: the level it needs, a ready video where it needs one, a route type
    /// it keeps off, incidents that already happened on this route or are in progress, and the
    /// most times it takes effect on one route.
    /// </summary>
    public virtual bool DoValidate()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        RouteInfo route = shipInfo.CurrentRoute;
        if (shipInfo.Level < config.levelLimit || (config.videoLimit && !AdManager.Instance.IsVideoReady()))
        {
            return false;
        }
        if (Array.IndexOf(config.injunctionRouteType, route.RouteType) >= 0)
        {
            return false;
        }
        foreach (EEvent happened in config.injunctionHappened)
        {
            if (route.TriggedEvents.Contains(happened))
            {
                return false;
            }
        }
        foreach (EEvent inProgress in config.injunctionInProgress)
        {
            if (SailingIncidentManager.Instance.IsInIncidentProgress(inProgress))
            {
                return false;
            }
        }
        return route.TriggedEvents.FindAll(e => e == eventName).Count < config.maxTimeInRoute;
    }

    protected abstract void AfterTrigger();

    protected virtual void BeforeEnable() { }

    protected virtual void BeforeDisable() { }

    public abstract void Restore();

    protected abstract void BeforeEnd();

    public virtual void BeforeHide() { }
}
