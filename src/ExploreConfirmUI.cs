/*
 * Shows the result of a successful port exploration and lets the player either confirm it or share
 * it for a diamond award. When the window is shown, the current port's rumour config supplies the
 * goods that were found, and the port is marked as having given up its treasure. Confirming, or a
 * successful share, hides this window, reopens the explore UI with "LeaveExploring" and animates
 * the goods icon from its on-screen spot. A cancelled or failed share leaves the window open, so
 * the player can still confirm.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ExploreConfirmUI : BaseUI
{
  [SerializeField] private RectTransform m_ExploreSuccessFrame;
  /// <summary>
  /// Goods id from the current rumour, kept so the confirm and share paths can animate the same
  /// item after the window hides.
  /// </summary>
  private int m_GoodsId;
  private Rumour m_RumourConfig;
  [SerializeField] private Button m_ButtonShare;
  [SerializeField] private Button m_ButtonOk;

  /// <summary>
  /// Returns null when no OK button is assigned instead of throwing.
  /// </summary>
  public RectTransform ButtonOK { get { return m_ButtonOk == null ? null : m_ButtonOk.GetComponent<RectTransform>(); } }

  private void Start()
  {
    BindBtnClickEvent();
  }
  protected override void BeforeShowUI(params object[] args)
  {
    // Port to rumour to config: the rumour id is read from the ship's current port, so the ship
    // must be at a port when this window opens.
    MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
    int rumourId = ConfigLoader.Instance.PortConfig.GetPortConfig(shipInfo.CurrentPort).rumourId;
    m_RumourConfig = ConfigLoader.Instance.RumourConfig.GetRumourConfig(rumourId);
    ExploreSuccess(m_RumourConfig);
    // The ship returns to IDLE as soon as the result is shown, before the player taps anything.
    MainShipModel.Instance.ChangeStatus(EShipStatus.IDLE);
  }

  protected override void AfterHideUI(params object[] args)
  {
    m_RumourConfig = null;
  }

  private void ExploreSuccess(Rumour rumour)
  {
    m_GoodsId = rumour.goodsId;
    Goods goodsCfg = ConfigLoader.Instance.GoodsConfig.GetGoodsConfig(m_GoodsId);
    m_ExploreSuccessFrame.Find("TextName").GetComponent<Text>().text = goodsCfg.Name;
    m_ExploreSuccessFrame.Find("ImageGoods").GetComponent<Image>().sprite = goodsCfg.Sprite;
    m_ExploreSuccessFrame.Find("Btns").Find("BtnShare").Find("TextAward").GetComponent<Text>().text = "+" + rumour.shareDiamondAward;
    int portId = MainShipModel.Instance.MainShipInfo.CurrentPort;
    // The treasure is recorded when the result is displayed, not when the player confirms or
    // shares.
    PortModel.Instance.SetHasGotTreasure(portId);
  }
  private void BindBtnClickEvent()
  {
    m_ButtonOk.onClick.AddListener(OnTapOk);
    m_ButtonShare.GetComponent<Button>().onClick.AddListener(OnTapShare);
  }
  private void OnTapOk()
  {
    HideUI();
    UIManager.Instance.ShowUI(EUIType.EXPLORE_UI, "LeaveExploring");
    UIManager.Instance.MainMenuUI.TreasureExploredAnimate(m_GoodsId, m_ExploreSuccessFrame.Find("ImageGoods").transform.position, 0);
  }
  private void OnTapShare()
  {
    string title = HESingleton<Localizatron>.Instance.Translate("share_levelup_title");
    string content = HESingleton<Localizatron>.Instance.Translate("share_levelup_content");
    FBManager.Instance.Share(title, content, EShareImageType.ArtWork, OnShareResult);
  }
  private void OnShareResult(IShareResult result)
  {
    // A cancel or any non-empty error string ends here with no award, and the window stays open.
    if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
    {
      return;
    }
    HideUI();
    // The diamonds granted are the same shareDiamondAward shown as "+N" on the share button.
    int diamondNum = m_RumourConfig.shareDiamondAward;
    UserInfoModel.Instance.AddDiamonds(diamondNum);
    Vector3 pos = CameraManager.Instance.WorldToScreenPointInUICamera(m_ButtonShare.transform.position);
    CoinDiamondAniController.Instance.PlayGetCoinDiamondEffect(pos, false, diamondNum);
    UIManager.Instance.ShowUI(EUIType.EXPLORE_UI, "LeaveExploring");
    UIManager.Instance.MainMenuUI.TreasureExploredAnimate(m_GoodsId, m_ExploreSuccessFrame.Find("ImageGoods").transform.position, 0);
  }
}
