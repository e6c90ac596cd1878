/*
 * Popup for the current task. It fills the description, the NPC, the target port, the prestige
 * reward, the estimated sail time and the day's progress from TaskModel and config. Refresh spends
 * a free refresh from SkillManager if one is left, otherwise diamonds, then rolls a new task and
 * redraws. Sail accepts the task, starts the main ship on a route flagged as a task route, and
 * switches back to the main UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskPopWindow : BaseUI
{
	#region Private Properties
	[SerializeField]
	private Button m_BtnClose;

	[SerializeField]
	private Button m_BtnSail;

	[SerializeField]
	private Button m_BtnRefresh;

	[SerializeField]
	private Text m_TextTaskDesc;

	[SerializeField]
	private Text m_TextWindowTitle;

	[SerializeField]
	private Text m_TextTitle;

	[SerializeField]
	private Text m_TextTargetPort;

	[SerializeField]
	private Text m_TextTaskAward;

	[SerializeField]
	private Text m_TextCostTime;

	[SerializeField]
	private Image m_ImageTaskNPCHead;

	[SerializeField]
	private GameObject m_Cost;

	#endregion

	/// <summary>
	/// Exposes the sail button's RectTransform to other code.
	/// </summary>
	public RectTransform BtnSail{
		get{ 
			return m_BtnSail.GetComponent<RectTransform> ();		
		}
	}

	#region MonoBehaviour
	void Start ()
	{
		m_BtnClose.onClick.AddListener (HideUI);
		m_BtnSail.onClick.AddListener (Sail);
		m_BtnRefresh.onClick.AddListener (RefreshTask);
	}
	#endregion

	/// <summary>
	/// Parameterless overload so it can be used as a button listener; it passes an empty argument
	/// array to the base HideUI.
	/// </summary>
	void HideUI() {
		HideUI (new object[0]);
	}

	/// <summary>
	/// Free refreshes are used first. After one is used, m_Cost is shown only if no free refresh
	/// remains. Without a free refresh, a diamond shortfall opens the shop and the task is left
	/// unchanged.
	/// </summary>
	void RefreshTask()
	{
		if (HESingleton<SkillManager>.Instance.CanRefreshTaskFree ()) {
			HESingleton<SkillManager>.Instance.UseTaskRefreshFree ();

			m_Cost.SetActive (!HESingleton<SkillManager>.Instance.CanRefreshTaskFree ());
		} else {
			if (UserInfoModel.Instance.UserInfo.Diamonds < TaskModel.TASK_REFRESH_COST) {
				UIManager.Instance.ShowUI (EUIType.SHOP_UI);
				return;
			}
			UserInfoModel.Instance.SubtractDiamonds (TaskModel.TASK_REFRESH_COST, DCUseDiamondFrom.RefreshTask);
		}

		TaskModel.Instance.RandomTask ();

		ShowTaskDestailInfo ();
	}

	/// <summary>
	/// Does nothing unless the ship is IDLE. The task is read before AcceptTask, and the route is
	/// built as in ShowTaskDestailInfo but with TaskRoute set, which TaskEntranceView checks to
	/// show the voyage text.
	/// </summary>
	void Sail()
	{
		MainShipInfo mainShipInfo = MainShipModel.Instance.MainShipInfo;
		if (mainShipInfo.Status != EShipStatus.IDLE) {
			return;
		}

		HideUI ();
		TaskInfo taskInfo = TaskModel.Instance.GetCurrentTaskInfo ();

		TaskModel.Instance.AcceptTask ();

		RouteInfo routeInfo = new RouteInfo (mainShipInfo.GetShipId (), EShipType.MAIN_SHIP, taskInfo.sourcePort, taskInfo.targetPort, ERouteType.NORMAL);
		routeInfo.TotalDistance = ConfigLoader.Instance.PortDistanceConfig.GetPortDistance (routeInfo.ShipType, routeInfo.StartPort, routeInfo.EndPort);
		routeInfo.TaskRoute = true;
		MainShipModel.Instance.StartSail (routeInfo);
		MainMenuUI.Instance.ChangeCurrentMenu (0);

		UIManager.Instance.ShowUI (EUIType.MAIN_UI);
		UIManager.Instance.MainUI.MainShipStatusChange (EShipStatus.SAILING, true);
	}
		
	#region Override BaseUI
	protected override void BeforeShowUI(params object[] args)
	{
		ShowTaskDestailInfo ();
	}
	#endregion

	/// <summary>
	/// Returns early on a null task, leaving the previous text in place. The description key is
	/// built from the task id.
	/// </summary>
	void ShowTaskDestailInfo()
	{
		TaskInfo taskInfo = TaskModel.Instance.GetCurrentTaskInfo ();
		if (taskInfo == null) {
			return;
		}
		string portName = ConfigLoader.Instance.PortConfig.GetPortConfig (taskInfo.targetPort).Name;

		int specialityId = ConfigLoader.Instance.PortConfig.GetPortConfig(taskInfo.sourcePort).specialtyId;
		string specialityName = ConfigLoader.Instance.SpecialityConfig.GetSpecialityConfig(specialityId).Name;
		m_TextTaskDesc.text = HESingleton<Localizatron>.Instance.Translate (string.Format ("task_desc_{0}", taskInfo.taskId), new string[]{"speciality", "port"}, new string[]{ specialityName, portName });
		m_TextTitle.text = HESingleton<Localizatron>.Instance.Translate ("task_content_title", "name", taskInfo.NPCName);

		m_TextTargetPort.text = HESingleton<Localizatron>.Instance.Translate ("task_content_target_port", "port", portName);
		Task taskCfg = ConfigLoader.Instance.TaskConfig.GetTaskConfig(taskInfo.taskId);
		m_TextTaskAward.text = HESingleton<Localizatron>.Instance.Translate ("task_award_num", "num", taskCfg.prestige.ToString ());

		// This route is built only to estimate the sail time and is never started here.
		RouteInfo routeInfo = new RouteInfo (MainShipModel.Instance.MainShipInfo.GetShipId (), EShipType.MAIN_SHIP, taskInfo.sourcePort, taskInfo.targetPort, ERouteType.NORMAL);
		routeInfo.TotalDistance = ConfigLoader.Instance.PortDistanceConfig.GetPortDistance (routeInfo.ShipType, routeInfo.StartPort, routeInfo.EndPort);
		long time = MainShipModel.Instance.MainShipInfo.CalculateSailTime (routeInfo);

		m_TextCostTime.text = HEUtils.GetShortTimeString (time);

		m_TextWindowTitle.text = HESingleton<Localizatron>.Instance.Translate ("task_pop_window_title", new string[]{ "current", "total" }, new string[]{ taskInfo.taskIndex.ToString (), TaskModel.TASK_NUM_EVERY_DAY.ToString () });

		m_ImageTaskNPCHead.sprite = taskInfo.NPCHead;
		m_Cost.SetActive (!HESingleton<SkillManager>.Instance.CanRefreshTaskFree ());
	}
}
