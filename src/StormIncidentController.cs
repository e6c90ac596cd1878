using UnityEngine;

/// <summary>
/// A storm holds the ship for stormTime seconds. The player drives it off sooner with
/// stormFingerLineCount finger lines across the sea (each stroke that touches the sea is one), all
/// within stormFingerTime seconds of the first; a slower line begins the count anew. The route
/// keeps the storm, so a restart brings back what is left of it.
/// </summary>
public class StormIncidentController : SailingIncidentController
{
    private long m_IntervalId;
    private long m_FirstLineTime;

    public StormIncidentController() : base(EEvent.STORM_EVENT) { }

    private StormIncidentInfo StormInfo
    {
        get { return MainShipModel.Instance.MainShipInfo.CurrentRoute.StormInfo; }
    }

    public RectTransform GetStormRectTransform()
    {
        return NormalSailing.m_ObjIncidentStorm.GetComponent<RectTransform>();
    }

    protected override void AfterTrigger()
    {
        MainShipModel.Instance.MainShipInfo.CurrentRoute.StormInfo = new StormIncidentInfo();
        StormInfo.StartTime = HEUtils.GetTimeStamp(false);
        StormInfo.RemainFingerLineCount = ParamConfig.stormFingerLineCount;
        UserInfoModel.Instance.IncEventHappenTimes(eventName);
        StormStart();
        MainShipModel.Instance.EventEffected(eventName);
    }

    public override void Restore()
    {
        if (InProgress || StormInfo == null || MainShipModel.Instance.MainShipInfo.Status != EShipStatus.SAILING)
        {
            return;
        }
        InProgress = true;
        StormStart();
    }

    private void StormStart()
    {
        // The storm ends stormTime seconds after it began, however long the game was closed.
        float remainSeconds = ParamConfig.stormTime - (HEUtils.GetTimeStamp(false) - StormInfo.StartTime) / 1000f;
        m_IntervalId = HESingleton<TimeIntervalManager>.Instance.StartTimeInterval(OnStormTimeOut, remainSeconds);
        MainShipModel.Instance.BlockSail(true);
        NormalSailing.SwitchToStormView();
        NormalSailing.OnSeaTap.AddListener(OnFingerLine);
        AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnStatusChanged);
    }

    private void OnFingerLine(Vector2 screenPoint)
    {
        long now = HEUtils.GetTimeStamp(false);
        if (StormInfo.RemainFingerLineCount == ParamConfig.stormFingerLineCount || now - m_FirstLineTime > ParamConfig.stormFingerTime * 1000)
        {
            m_FirstLineTime = now;
            StormInfo.RemainFingerLineCount = ParamConfig.stormFingerLineCount;
        }
        StormInfo.RemainFingerLineCount--;
        MainShipModel.Instance.SetDataModified();
        Voyage.Tutorial.TutorialManager.OnStormFingerLine();
        if (StormInfo.RemainFingerLineCount <= 0)
        {
            IncidentEnd();
        }
    }

    private void OnStormTimeOut(long intervalId)
    {
        IncidentEnd();
    }

    /// <summary>
    /// A voyage finished with diamonds or a video ends its storm.
    /// </summary>
    private void OnStatusChanged()
    {
        if (MainShipModel.Instance.MainShipInfo.Status != EShipStatus.SAILING)
        {
            IncidentEnd();
        }
    }

    protected override void BeforeEnd()
    {
        HESingleton<TimeIntervalManager>.Instance.CancelTimeInterval(m_IntervalId);
        AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnStatusChanged);
        NormalSailing.OnSeaTap.RemoveListener(OnFingerLine);
        NormalSailing.SwitchNormalView();
        MainShipModel.Instance.RestartSail();
        MainShipModel.Instance.StormEnd();
    }
}
