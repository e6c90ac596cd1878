/*
 * A diamond island incident that drifts with the waves. A tap pauses sailing and opens a video
 * prompt. Cancelling restarts sailing and makes the island tappable again, while finishing the
 * video opens an award popup for the configured diamond amount. Only the popup's accept button
 * applies the event, counts it, restarts sailing and ends the incident. Drifting off stage or
 * hiding also ends it.
 */
using UnityEngine;

public class DiamondIslandIncidentController : SailingIncidentController
{
    private SimpleFloater m_Island;
    private int m_Diamond = 5;

    public DiamondIslandIncidentController() : base(EEvent.DIAMOND_ISLAND) {
        m_Diamond = ParamConfig.diamondIslandProfit;
    }

    public override void Restore() { }

    protected override void AfterTrigger()
    {
        if (m_Island == null)
        {
            m_Island = SailIncidentViewCreator.AddDiamondIslandToStage();

            m_Island.AddTapCall(OnIslandTap);
            HESingleton<BackgroundController>.Instance.ManageTransformWithWave(m_Island.RectTransform, OnIslandOutStage);
        }
    }

    protected override void BeforeEnd()
    {
        if (m_Island != null)
        {
            HESingleton<BackgroundController>.Instance.UnManagerTransformWithWave(m_Island.RectTransform);
            SailIncidentViewCreator.RemoveChild(m_Island.gameObject);
            m_Island = null;
        }
    }

    public override void BeforeHide()
    {
        IncidentEnd();
    }

    public override bool DoValidate()
    {
        // Shares the box incident's daily diamond cap, so reaching it blocks islands as well.
        var cur = UserInfoModel.Instance.DiamondGainInBoxToday();
        if (cur >= Const.MAX_BOX_DIAMOND) {
            return false;
        }        
        return base.DoValidate();
    }

    private void OnIslandTap()
    {
        // Sailing stays blocked from here until one of the handlers below calls RestartSail.
        MainShipModel.Instance.BlockSail(true, 0);

        // The island is disabled while the prompt is open, so a second tap cannot open another
        // prompt.
        m_Island.Interactable = false;
        var popWindow = UIManager.Instance.ShowUI(EUIType.ISLAND_ASK_UI) as VideoOkCancelPopWindow;
        popWindow.SetVideoAdsFrom(DCVideoAdsFrom.DiamondIsland);
        popWindow.DisplayContent("island_ads_content", "cruel_rejected", "gain_diamond");
        popWindow.AddOkListener(OnVideoEnd);
        popWindow.AddCancelListener(OnVideoRejectOrCancel);
    }

    private void OnVideoRejectOrCancel()
    {
        MainShipModel.Instance.RestartSail(0);
        m_Island.Interactable = true;
    }

    private void OnVideoEnd()
    {
        var popWindow = UIManager.Instance.ShowUI(EUIType.ISLAND_AWARD_UI) as CoinOrDiamondAwardPopWindow;
        popWindow.DisplayText(0, "island_gain", true);
        // The popup shows the configured m_Diamond amount. This handler does not add diamonds
        // itself.
        popWindow.DisplayElement(null, 0, m_Diamond, true);
        popWindow.AddBtnClickListener(OnAwardTap);
    }

    private void OnAwardTap(string triggerName)
    {
        // Trigger names other than BtnAccept are ignored here, so sailing stays blocked until
        // accept is pressed.
        if ("BtnAccept".Equals(triggerName))
        {
            MainShipModel.Instance.EventEffected(eventName);
            UserInfoModel.Instance.IncEventHappenTimes(EEvent.DIAMOND_ISLAND);
            MainShipModel.Instance.RestartSail(0);
            IncidentEnd();
        }
    }

    private void OnIslandOutStage(RectTransform transform)
    {
        IncidentEnd();
    }
}
