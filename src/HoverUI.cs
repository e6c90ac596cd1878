/*
 * Hosts the overlay widgets on the main screen: the double-income button, task entrance, guide bar
 * and friend-request bar. Update moves the top edge to suit whether the main UI's idle panel is
 * active. The visibility of the double-income and task widgets follows UserInfoModel's function
 * availability. That is refreshed when the overlay is shown and, while it is enabled, whenever the
 * function list or the ship status changes. The guide and invite methods only forward calls to
 * their child components.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoverUI : BaseUI
{
  [SerializeField] private GameObject m_DoubleIncome;
  [SerializeField] private TaskEntranceView m_TaskEntrance;
  [SerializeField] private GuideBar m_GuideBar;
  [SerializeField] private FriendRequestBar m_FriendRequest;

  /// <summary>
  /// Calls GetComponent on each access rather than caching the component.
  /// </summary>
  public DoubleIncomeUI DoubleIncomeUI { get { return m_DoubleIncome.GetComponent<DoubleIncomeUI>(); } }
  public TaskEntranceView TaskEntranceView { get { return m_TaskEntrance; } }

  private void Start()
  {
    m_Transform = GetComponent<RectTransform>();
  }

  private void Update()
  {
    // The top offset is -130 while the idle panel is active and -195 otherwise. It is written only
    // when it differs, so frames with no change do no layout work.
    if (UIManager.Instance.MainUI.Idle.isActiveAndEnabled)
    {
      if (m_Transform.offsetMax.y != -130)
      {
        m_Transform.offsetMax = new Vector2(m_Transform.offsetMax.x, -130);
      }
    }
    else
    {
      if (m_Transform.offsetMax.y != -195)
      {
        m_Transform.offsetMax = new Vector2(m_Transform.offsetMax.x, -195);
      }
    }
  }

  private void UpdateFunctionList()
  {
    if (UserInfoModel.Instance.IsFunctionAvailable(EFunction.DoubleIncome))
    {
      m_DoubleIncome.gameObject.SetActive(true);
    }
    else
    {
      m_DoubleIncome.gameObject.SetActive(false);
    }

    if (UserInfoModel.Instance.IsFunctionAvailable(EFunction.Task))
    {
      m_TaskEntrance.OpenEntrance();
    }
    else
    {
      m_TaskEntrance.CloseEntrance();
    }
  }
  private void OnEnable()
  {
    // Listeners are added here and removed in OnDisable with the same arguments, so a disabled
    // overlay never receives refreshes.
    AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, UpdateFunctionList);
    AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, UpdateFunctionList);
  }

  private void OnDisable()
  {
    AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, UpdateFunctionList);
    AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, UpdateFunctionList);
  }

  protected override void AfterShowUI()
  {
    // All children are activated first, then UpdateFunctionList hides the widgets whose feature is
    // not available.
    VoyageTools.ActiveChildren(transform, true);
    UpdateFunctionList();
  }

  public void ShowBtnInviteList()
  {
    m_FriendRequest.Open();
  }

  public void HideBtnInviteList()
  {
    m_FriendRequest.Close();
  }
  
  public void ShowGuide(Guide guide)
  {
    m_GuideBar.Open(guide);
  }

  public void HideGuide(bool complete)
  {
    m_GuideBar.Close(complete);
  }
}
