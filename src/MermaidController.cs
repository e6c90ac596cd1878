/*
 * Schedules and shows the mermaid while the ship sails. Each frame, Update returns early when the
 * feature is off or sailing is blocked. When the ship stops or the route shows a video button, it
 * sinks the mermaid and cancels the pending appearance. Once the route has triggered
 * MERMAID_EVENT, the mermaid follows the ship. Each new sail start forces an appearance. Later
 * appearances are scheduled by name through Invoke: they retry every second while no video is
 * ready and otherwise roll a probability every interval. A visible mermaid drifts with
 * BackgroundController, whose out-of-stage callback sinks it and schedules the next appearance.
 */
using System;
using UnityEngine;

public class MermaidController : HESingleton<MermaidController>
{
    [SerializeField] private RectTransform m_MermaidPrefab;

    [SerializeField]
    [Tooltip("美人鱼出现的间隔时间，单位：秒")]
    private float m_TriggerIntervalTime = 20;

    [Tooltip("美人鱼出现概率：20%")]
    [SerializeField] private float m_MermaidProbability = 0.2f;

    /// <summary>
    /// Reset to false on each appearance and set to true after the first follow call. Only that
    /// first FlowMainShip call after an appearance receives false.
    /// </summary>
    private bool m_VideoSuccess;
    /// <summary>
    /// True while the current appearance is the sail-start one. It is cleared when the mermaid
    /// leaves the stage.
    /// </summary>
    private bool m_FirstTrigger;
    private bool m_FunctionAvailable;

    private RectTransform m_MermaidObject;

    /// <summary>
    /// Created on first access and put at sibling index 0, so it sits first among this transform's
    /// children.
    /// </summary>
    public RectTransform MermaidObject
    {
        get
        {
            if (m_MermaidObject == null)
            {
                m_MermaidObject = Instantiate(m_MermaidPrefab);
                m_MermaidObject.SetParent(this.transform, false);
                m_MermaidObject.SetSiblingIndex(0);
            }
            return m_MermaidObject;
        }
    }

    private MermaidView MermaidView
    {
        get { return MermaidObject.GetComponent<MermaidView>(); }
    }

    private MermaidAnimation MermaidAnimation
    {
        get { return MermaidObject.GetComponent<MermaidAnimation>(); }
    }

    private void Update()
    {
        if (!m_FunctionAvailable) {
            return;
        }
        if (MainShipModel.Instance.IsSailBlock()) {
            return;
        }

        var shipInfo = MainShipModel.Instance.MainShipInfo;
        if (shipInfo.Status != EShipStatus.SAILING) {
            // Cancels by method-name string, so the constant must match the method name exactly.
            CancelInvoke(METHOD_MERMAID_APPEAR_IN_SAILING);
            MermaidAnimation.SinkIntoSea();
            return;
        }
        var routeInfo = shipInfo.CurrentRoute;
        // A start port of 0 is treated as having no route yet.
        if (routeInfo.StartPort == 0)
        {
            return;
        }
        var distanceConfig = ConfigLoader.Instance.PortDistanceConfig.GetDistanceConfig(routeInfo.StartPort, routeInfo.EndPort);
        if (distanceConfig.ShowVideoBtn)
        {
            HESingleton<BackgroundController>.Instance.UnManagerTransformWithWave(MermaidObject);
            CancelInvoke(METHOD_MERMAID_APPEAR_IN_SAILING);
            MermaidAnimation.SinkIntoSea();
            return;
        }

        if (routeInfo.TriggedEvents.Contains(EEvent.MERMAID_EVENT))
        {
            HESingleton<BackgroundController>.Instance.UnManagerTransformWithWave(MermaidObject);
            CancelInvoke(METHOD_MERMAID_APPEAR_IN_SAILING);
            MermaidView.FlowMainShip(m_VideoSuccess);
            MermaidAnimation.FlowMainShip();
            m_VideoSuccess = true;
            return;
        }

        // A changed sail start time marks a new voyage. The stored value is updated only after
        // both waits pass: a timestamp difference of 2000 and two seconds of game time. Until
        // then, the check repeats each frame.
        if (routeInfo.SailStartTime != m_LatestSailStartTime)
        {
            var curTime = HEUtils.GetTimeStamp(false);
            if (curTime - routeInfo.SailStartTime < 2000f || Time.time < 2.0f)
            {
                return;
            }
            m_LatestSailStartTime = routeInfo.SailStartTime;
            // The appearance is forced, with no probability roll. If it has to wait for a video,
            // the retries keep it marked as the sail-start appearance.
            MermaidAppear(sailStart: true);
        }
    }

    private void OnMermaidOutStage(RectTransform obj)
    {
        m_FirstTrigger = false;
        MermaidAnimation.SinkIntoSea();
        // The next appearance is tried one interval after the mermaid leaves.
        Invoke(METHOD_MERMAID_APPEAR_IN_SAILING, m_TriggerIntervalTime);
    }

    private const string METHOD_MERMAID_APPEAR_IN_SAILING = "MermaidAppearInSailing";

    private void MermaidAppearInSailing()
    {
        // A retried sail-start appearance stays one; later ones are rolled.
        MermaidAppear(m_FirstTrigger);
    }

    private void MermaidAppear(bool sailStart)
    {
        m_VideoSuccess = false;
        m_FirstTrigger = sailStart;
        if (!IsVideoReady() || MainShipModel.Instance.IsSailBlock())
        {
            // Retries after one second. m_FirstTrigger is already set, so the retry keeps the
            // sail-start flag.
            Invoke(METHOD_MERMAID_APPEAR_IN_SAILING, 1);
            return;
        }

        // A roll above the probability skips this appearance. At 0.2, about four rolls in five
        // wait another interval.
        if (!sailStart && UnityEngine.Random.Range(0f, 1f) > m_MermaidProbability)
        {
            Invoke(METHOD_MERMAID_APPEAR_IN_SAILING, m_TriggerIntervalTime);
            return;
        }

        MermaidView.SurfacedSea(sailStart);
        MermaidAnimation.SwimToRight(m_FirstTrigger);
        // BackgroundController places the mermaid at the wave's smallest X and carries it until
        // OnMermaidOutStage runs.
        HESingleton<BackgroundController>.Instance.ManageTransformWithWave(MermaidObject, OnMermaidOutStage);
    }

    private bool IsVideoReady()
    {
        return AdManager.Instance.IsVideoReady();
    }

    private void OnEnable() {
        // Availability is read on enable and refreshed by the function-list event. The listener is
        // removed again in OnDisable.
        m_FunctionAvailable = UserInfoModel.Instance.IsFunctionAvailable(EFunction.Mermaid);
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, OnFunctionListChanged);
    }

    private void OnDisable() {
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, OnFunctionListChanged);
    }

    /// <summary>
    /// Starts at 0, so the first sail with a nonzero start time counts as new.
    /// </summary>
    private long m_LatestSailStartTime;

    private void OnFunctionListChanged() {
        m_FunctionAvailable = UserInfoModel.Instance.IsFunctionAvailable(EFunction.Mermaid);
    }
}
