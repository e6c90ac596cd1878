using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens as pirates attack: the player pays their ransom so that they retreat, or closes it to fight
/// them off by tapping their ship.
/// </summary>
public class PirateRetreatConfirmUI : BaseUI
{
    [SerializeField] private Text m_TextRansom;
    [SerializeField] private Button m_BtnPay;
    [SerializeField] private Button m_BtnFight;

    private void Start()
    {
        m_BtnPay.onClick.AddListener(() =>
        {
            HideUI();
            PirateIncidentController controller = SailingIncidentManager.Instance.GetController(EEvent.PIRATE_ATTACK_EVENT) as PirateIncidentController;
            controller.PayRansom();
        });
        m_BtnFight.onClick.AddListener(() =>
        {
            HideUI();
        });
    }

    /// <summary>
    /// args[0] is the ransom (long). The pay button is off while the cash is short of it.
    /// </summary>
    protected override void BeforeShowUI(params object[] args)
    {
        ChangeUIOpenType(EUIOpenType.FROM_CENTER);
        long ransom = (long)args[0];
        m_TextRansom.text = HESingleton<Localizatron>.Instance.Translate("pirate_ransom", "cash", VoyageTools.GetFormatNum(ransom));
        m_BtnPay.interactable = UserInfoModel.Instance.UserInfo.Cash >= ransom;
    }
}
