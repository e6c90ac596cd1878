/*
 * Shows or hides the task entrance button each frame from the main ship's state. During a task
 * voyage it shows the description text, while idle with an available task it shows the new-task
 * marker, and otherwise it hides itself. Clicking opens the task popup only when the ship is
 * unlocked for tasks and idle and today's tasks are not used up.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskEntranceView : MonoBehaviour
{
	#region MonoBehaviour
	[SerializeField]
	private Button m_BtnTask;

	[SerializeField]
	private Text m_TextTaskDesc;

	[SerializeField]
	private GameObject m_NewTaskObj;

	/// <summary>
	/// Once inactive, Unity stops calling Update. OpenEntrance therefore runs Update by hand to
	/// apply the same visibility rules, which may or may not reactivate the object.
	/// </summary>
	public void CloseEntrance(){
		if (!gameObject.activeSelf) {
			return;
		}
		gameObject.SetActive (false); 
	}

	public void OpenEntrance(){
		if (gameObject.activeSelf) {
			return;
		}
		Update ();
	}
	void Start ()
	{
		// The click does nothing below TASK_UNLOCK_LEVEL, while the ship is not IDLE, or when
		// taskIndex exceeds TASK_NUM_EVERY_DAY.
		m_BtnTask.onClick.AddListener (() => {
			MainShipInfo mainInfo = MainShipModel.Instance.MainShipInfo;

			// 未解锁
			if (mainInfo.Level < TaskModel.TASK_UNLOCK_LEVEL) {
				return;
			}

			if (mainInfo.Status != EShipStatus.IDLE) {
				return;
			}

			TaskInfo taskInfo = TaskModel.Instance.GetCurrentTaskInfo ();
			if (taskInfo.taskIndex > TaskModel.TASK_NUM_EVERY_DAY) {
				return;
			}

			UIManager.Instance.ShowUI (EUIType.TASK_POP_WINDOW);
		});
	}

	void Update ()
	{
		if (InTaskVoyage ()) {
			VoyageTools.SetGameObjectActive (this.gameObject, true);
			VoyageTools.SetGameObjectActive (m_NewTaskObj, false);
			VoyageTools.SetGameObjectActive (m_TextTaskDesc.gameObject, true);
			return;
		}
		MainShipInfo mainInfo = MainShipModel.Instance.MainShipInfo;
		if (mainInfo.Status != EShipStatus.IDLE) {
			VoyageTools.SetGameObjectActive (this.gameObject, false);
			return;
		}

		TaskInfo taskInfo = TaskModel.Instance.GetCurrentTaskInfo ();
		VoyageTools.SetGameObjectActive (m_TextTaskDesc.gameObject, false);
		// A positive taskId means a task is on offer. The tutorial is notified on every frame the
		// entrance stays in this state.
		if (taskInfo.taskId > 0) {
			VoyageTools.SetGameObjectActive (this.gameObject, true);
			VoyageTools.SetGameObjectActive (m_NewTaskObj, true);
			Voyage.Tutorial.TutorialManager.OnTaskEntranceViewShow();
		} else {
			VoyageTools.SetGameObjectActive (this.gameObject, false);
		}
	}

	/// <summary>
	/// True only for a sailing or just-finished route that was flagged TaskRoute, as Sail in
	/// TaskPopWindow does.
	/// </summary>
	bool InTaskVoyage()
	{
		MainShipInfo mainInfo = MainShipModel.Instance.MainShipInfo;
		return ( mainInfo.Status == EShipStatus.SAILING || mainInfo.Status == EShipStatus.SAIL_COMPLETE ) &&	mainInfo.CurrentRoute.TaskRoute;
	}

	public RectTransform GetTaskBtnRectTransform()
	{
		return m_BtnTask.GetComponent<RectTransform>();
	}
	#endregion
}
