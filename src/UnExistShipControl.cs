/*
 * List item for a ship the player does not own yet, driven by SelfConfig and SelfInfo from
 * BaseShipItem. It shows the build time, the cost and a level tip. On every level or cash change
 * it re-checks whether the build button is shown and whether it can be clicked. Building deducts
 * the price, starts the build in ShipModel, and asks the ShipList three parents up to replace this
 * item with an owned-ship item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnExistShipControl : BaseShipItem
{
    [SerializeField]
    private Button m_BtnBuild;

    [SerializeField]
    private Text m_TextBuildTime;

    [SerializeField]
    private Text m_TextBuildCost;

    [SerializeField]
    private Text m_TextUnlockLevelTip;
    // Use this for initialization
    void Start()
    {
        m_BtnBuild.onClick.AddListener(delegate {
            Build();
        });
        // Both events re-run the same check; UnRegisterEventListener removes these listeners
        // again.
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_LEVEL_CHANGED, ShowUnlockLevelTip);
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_CASH_CHANGED, ShowUnlockLevelTip);
        ShowBuildTime();
        ShowUnlockLevelTip();
    }

    private void ShowBuildTime()
    {
        m_TextBuildTime.text = HEUtils.GetSecondFormatString(SelfConfig.buildTime * 1000L);
        m_TextBuildCost.text = VoyageTools.GetFormatNum(SelfConfig.price, false);
        m_TextUnlockLevelTip.text = HESingleton<Localizatron>.Instance.Translate("sailingui_route_unlock_tip", "level", SelfConfig.needLevel.ToString());
    }

    private void ShowUnlockLevelTip()
    {
        int requireLevel = SelfConfig.needLevel;
        int mainShipLevel = MainShipModel.Instance.MainShipInfo.Level;
        // With needLevel 5 and a main ship at level 3, only the tip shows; from level 5 on, only
        // the button shows.
        VoyageTools.SetGameObjectActive(m_TextUnlockLevelTip.gameObject, requireLevel > mainShipLevel);
        VoyageTools.SetGameObjectActive(m_BtnBuild.gameObject, requireLevel <= mainShipLevel);

        // don't have enough diamonds
        if (m_BtnBuild.gameObject.activeSelf)
        {
            double userCashNum = UserInfoModel.Instance.UserInfo.Cash;
            double needCashNum = SelfConfig.price;
            VoyageTools.SetButtonInteractable(m_BtnBuild, userCashNum >= needCashNum);
        }
    }
    /// <summary>
    /// 建造当前Ship，需要扣除玩家的钻石
    /// </summary>
    private void Build()
    {
        long userCashNum = UserInfoModel.Instance.UserInfo.Cash;
        long needCashNum = SelfConfig.price;
        // Cash is checked again at click time, since it may have changed after the last event.
        if (userCashNum < needCashNum)
        {
            return;
        }
        // 扣除玩家钻石
        UserInfoModel.Instance.SubtractCash(needCashNum, true);
        ShipModel.Instance.StartBuild(SelfInfo.ShipId);
        // That ShipList destroys this item's GameObject. Unity defers Destroy to the end of the
        // frame, so the tutorial call below still runs.
        transform.parent.parent.parent.GetComponent<ShipList>().CreateExistShipItem(SelfConfig);
        Voyage.Tutorial.TutorialManager.OnShipBuild();
    }

    protected override void UnRegisterEventListener()
    {
        base.UnRegisterEventListener();
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_LEVEL_CHANGED, ShowUnlockLevelTip);
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_CASH_CHANGED, ShowUnlockLevelTip);
    }

    public RectTransform GetBtnRectTransform()
    {
        if (m_BtnBuild == null)
        {
            return null;
        }
        return m_BtnBuild.GetComponent<RectTransform>();
    }
}
