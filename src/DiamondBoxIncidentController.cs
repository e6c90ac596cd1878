/*
 * A floating diamond box incident. On trigger it creates the box view, hooks the tap handler and
 * hands the box to BackgroundController to drift with the waves. A tap grants a random number of
 * diamonds and plays the fly-in effect. Drifting off stage or hiding ends the incident, and
 * BeforeEnd unregisters and removes the view.
 */
using UnityEngine;

public class DiamondBoxIncidentController : SailingIncidentController
{
    private SimpleFloater m_box;
    private int m_MinDiamond = 1;
    private int m_MaxDiamond = 3;

    public DiamondBoxIncidentController() : base(EEvent.DIAMOND_BOX)
    {
        m_MinDiamond = ParamConfig.diamondBoxMinProfit;
        m_MaxDiamond = ParamConfig.diamondBoxMaxProfit;
    }

    public override void Restore() { }

    /// <summary>
    /// The box is not offered once today's box diamonds have reached the daily cap.
    /// </summary>
    public override bool DoValidate()
    {
        var cur = UserInfoModel.Instance.DiamondGainInBoxToday();
        if (cur >= Const.MAX_BOX_DIAMOND) {
            return false;
        }
        return base.DoValidate();
    }

    protected override void AfterTrigger()
    {
        // The null check keeps a repeated trigger from creating a second box while one is on
        // stage.
        if (m_box == null)
        {
            m_box = SailIncidentViewCreator.AddDiamondBoxToStage();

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
        MainShipModel.Instance.EventEffected(EEvent.DIAMOND_BOX);
        MainShipModel.Instance.SetDataModified();
        // Integer Random.Range excludes its upper bound, so max + 1 lets the reward reach max.
        var diamonds = Random.Range(m_MinDiamond, m_MaxDiamond + 1);
        UserInfoModel.Instance.AddDiamonds(diamonds, true, true);

        // The tap handler is removed first so that a second tap grants nothing. Child 1 is then
        // shown and child 0 hidden to swap the box's look.
        m_box.RemoveTapCall(OnBoxTap);
        m_box.ChangeActive(new int[] { 1 }, new int[] { 0 });
        var screenPoint = HESingleton<CameraManager>.Instance.WorldToScreenPointInUICamera(m_box.RectTransform.position);
        // The diamond count also sets the number of flying icons, capped at ten by the animation
        // controller.
        HESingleton<CoinDiamondAniController>.Instance.PlayGetCoinDiamondEffect(screenPoint, isCoin: false, num: diamonds);

        UserInfoModel.Instance.IncEventHappenTimes(EEvent.DIAMOND_BOX);
    }

    private void OnBoxOutStage(RectTransform transform)
    {
        IncidentEnd();
    }
}
