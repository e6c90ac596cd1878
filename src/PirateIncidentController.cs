using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pirates stop the ship until the player beats them by tapping their ship, each tap taking
/// SkillManager.GetPirateHurt() of their blood, or pays them their ransom in PirateRetreatConfirmUI.
/// They come pirateBloodStep stronger with each attack, up to pirateMaxBlood, and ask the share of
/// the voyage's profit that their blood is of pirateMaxBlood. The route keeps the attack, so a
/// restart brings it back.
/// </summary>
public class PirateIncidentController : SailingIncidentController
{
    public PirateIncidentController() : base(EEvent.PIRATE_ATTACK_EVENT) { }

    private PirateInfo PirateInfo
    {
        get { return MainShipModel.Instance.MainShipInfo.CurrentRoute.PirateInfo; }
    }

    private Button PirateShip
    {
        get { return NormalSailing.m_ObjIncidentPirate.GetComponent<Button>(); }
    }

    public RectTransform GetPirateShipRectTransform()
    {
        return NormalSailing.m_ObjIncidentPirate.GetComponent<RectTransform>();
    }

    protected override void AfterTrigger()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        PirateInfo pirate = new PirateInfo();
        pirate.TotalBlood = Mathf.Min(ParamConfig.pirateOriginBlood + ParamConfig.pirateBloodStep * UserInfoModel.Instance.UserInfo.TotalPirateAttackCount, ParamConfig.pirateMaxBlood);
        pirate.RemainBlood = pirate.TotalBlood;
        pirate.StartTime = HEUtils.GetTimeStamp(false);
        pirate.Ransom = shipInfo.CalculateSailProfit(shipInfo.CurrentRoute) * pirate.TotalBlood / ParamConfig.pirateMaxBlood;
        shipInfo.CurrentRoute.PirateInfo = pirate;
        UserInfoModel.Instance.IncEventHappenTimes(eventName);
        MainShipModel.Instance.BlockSail(true);
        MainShipModel.Instance.ChangeStatus(EShipStatus.SAIL_PIRATE_ATTACK);
        Attack();
        MainShipModel.Instance.EventEffected(eventName);
    }

    /// <summary>
    /// The voyage stood from the attack's start, so a race's deadline moves on by all of it.
    /// </summary>
    public override void Restore()
    {
        if (InProgress || MainShipModel.Instance.MainShipInfo.Status != EShipStatus.SAIL_PIRATE_ATTACK)
        {
            return;
        }
        InProgress = true;
        MainShipModel.Instance.BlockSail(true, PirateInfo.StartTime);
        Attack();
    }

    private void Attack()
    {
        NormalSailing.SwitchToPirateView();
        PirateShip.onClick.AddListener(OnPirateShipTap);
        UIManager.Instance.ShowUI(EUIType.PIRATE_RETREAT_CONFIRM_UI, PirateInfo.Ransom);
    }

    private void OnPirateShipTap()
    {
        int hurt = SkillManager.Instance.GetPirateHurt();
        PirateInfo.RemainBlood = Mathf.Max(PirateInfo.RemainBlood - hurt, 0);
        MainShipModel.Instance.SetDataModified();
        UIManager.Instance.FlyTips("-" + hurt, GetPirateShipRectTransform().position);
        if (PirateInfo.RemainBlood == 0)
        {
            IncidentEnd();
        }
    }

    /// <summary>
    /// Refused, and the pirates stay, while the cash is short of the ransom.
    /// </summary>
    public void PayRansom()
    {
        if (UserInfoModel.Instance.SubtractCash(PirateInfo.Ransom, true))
        {
            PirateInfo.GotRansom = true;
            MainShipModel.Instance.SetDataModified();
            IncidentEnd();
        }
    }

    protected override void BeforeEnd()
    {
        PirateShip.onClick.RemoveListener(OnPirateShipTap);
        NormalSailing.SwitchNormalView();
        UIManager.Instance.HideUI(EUIType.PIRATE_RETREAT_CONFIRM_UI);
        MainShipModel.Instance.RestartSail();
        MainShipModel.Instance.ChangeStatus(EShipStatus.SAILING);
    }
}
