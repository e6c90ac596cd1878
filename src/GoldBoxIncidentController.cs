/*
 * A floating gold box incident. On trigger it creates the box, hooks the tap and lets it drift
 * with the waves. A tap pays a random percentage of the current route's sailing profit as cash and
 * plays the coin effect. Drifting off stage or hiding ends the incident, and BeforeEnd removes the
 * view.
 */
using UnityEngine;

public class GoldBoxIncidentController : SailingIncidentController
{
    private SimpleFloater m_box;
    private int m_MinProfitPercent = 10;
    private int m_MaxProfitPercent = 15;

    public GoldBoxIncidentController() : base(EEvent.GOLD_BOX)
    {
        m_MinProfitPercent = ParamConfig.goldBoxMinProfit;
        m_MaxProfitPercent = ParamConfig.goldBoxMaxProfit;
    }

    public override void Restore() { }

    protected override void AfterTrigger()
    {
        if (m_box == null)
        {
            m_box = SailIncidentViewCreator.AddGoldBoxToStage();

            m_box.AddTapCall(OnBoxTap);
            HESingleton<BackgroundController>.Instance.ManageTransformWithWave(m_box.RectTransform, OnBoxOutStage);
        }
    }

    protected override void BeforeEnd()
    {
        if (m_box != null)
        {
            HESingleton<BackgroundController>.Instance.UnManagerTransformWithWave(m_box.RectTransform);
            SailIncidentViewCreator.RemoveChild(m_box.gameObject);
            m_box = null;
        }
    }

    public override void BeforeHide()
    {
        IncidentEnd();
    }

    private void OnBoxTap()
    {
        //领取奖励
        MainShipModel.Instance.EventEffected(eventName);
        MainShipModel.Instance.SetDataModified();
        var modelInfo = MainShipModel.Instance.MainShipInfo;
        var sailProfit = modelInfo.CalculateSailProfit(modelInfo.CurrentRoute);
        // Integer Random.Range excludes its upper bound, so the configured percentages 10 and 15
        // yield 10 to 14.
        var profitPercent = Random.Range(m_MinProfitPercent, m_MaxProfitPercent);
        // Example: a sail profit of 2000 at 12 percent gives RoundToInt(240), which is 240 cash,
        // shown with ten icons.
        var cash = Mathf.RoundToInt(profitPercent * sailProfit * (1 / 100f));
        UserInfoModel.Instance.AddCash(cash, true);

        // The tap handler is removed so that only one reward is paid. Child 1 is then shown and
        // child 0 hidden.
        m_box.RemoveTapCall(OnBoxTap);
        m_box.ChangeActive(new int[] { 1 }, new int[] { 0 });
        var screenPoint = HESingleton<CameraManager>.Instance.WorldToScreenPointInUICamera(m_box.RectTransform.position);
        HESingleton<CoinDiamondAniController>.Instance.PlayGetCoinDiamondEffect(screenPoint, isCoin: true, num: cash);

        UserInfoModel.Instance.IncEventHappenTimes(EEvent.GOLD_BOX);
    }

    private void OnBoxOutStage(RectTransform transform)
    {
        IncidentEnd();
    }
}
