/*
 * Reward popup shown when a task route is finished. BeforeShowUI takes the profit from args[0] and
 * the prestige from the task config, and caches both for the collect button. Collecting hides the
 * window and logs the completion. It then marks the task complete, adds cash and reputation with
 * their fly-out animations, marks the target port as reached and returns the main ship to IDLE.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务完成后收取奖励时弹出的界面
/// </summary>
public class TaskRouteCompleteWindow : BaseUI
{
	#region Private Properties
	[SerializeField]
	private Text m_TextProfit;

	[SerializeField]
	private Text m_TextPrestige;

	[SerializeField]
	private Button m_BtnCollect;

	[SerializeField]
	private Text m_TextTitle;

	[SerializeField]
	private Text m_TextTaskProgress;

	/// <summary>
	/// Cached by BeforeShowUI so that CollectProfit pays exactly the amounts that were displayed.
	/// </summary>
	private long m_Profit;
	private int m_Prestige;
	#endregion

	#region MonoBehaviour
	void Start ()
	{
		m_BtnCollect.onClick.AddListener (CollectProfit);
	}
	#endregion

	void CollectProfit()
	{
		HideUI ();

		System.Collections.Hashtable dcProps = new System.Collections.Hashtable ();
		// The log entry is built before TaskComplete runs, from the task info current at that
		// moment.
		dcProps.Add ("npcName", TaskModel.Instance.GetCurrentTaskInfo ().npcNameId);
		dcProps.Add ("prestige", m_Prestige);
		LogModel.Instance.AddLog (ELogType.COMPLETE_TASK, ELogCategory.ON_LINE, dcProps);

		TaskModel.Instance.TaskComplete ();

		UserInfoModel.Instance.AddCash (m_Profit);

		// Both animations start from the profit text's position converted to UI-camera screen
		// space.
		Vector3 startPos = HESingleton<CameraManager>.Instance.WorldToScreenPointInUICamera (m_TextProfit.transform.position);
		HESingleton<CoinDiamondAniController>.Instance.PlayGetCoinDiamondEffect (startPos, true, m_Profit);

		UserInfoModel.Instance.AddReputation (m_Prestige);
		HESingleton<CoinDiamondAniController>.Instance.PlayGetPrestigeAnimation (startPos, m_Prestige);

		PortModel.Instance.ReachedPort (TaskModel.Instance.GetCurrentTaskInfo ().targetPort);
		MainShipModel.Instance.ChangeStatus (EShipStatus.IDLE);
		UIManager.Instance.MainUI.MainShipStatusChange (EShipStatus.IDLE);
	}

	#region Override BaseUI
	protected override void BeforeShowUI(params object[] args)
	{
		// args[0] may be any object. Its string form must parse as a whole number, otherwise
		// long.Parse throws, and a missing argument throws on indexing.
		m_Profit = long.Parse (args [0].ToString ());
		m_TextProfit.text = HESingleton<Localizatron>.Instance.Translate ("task_award_num", "num", VoyageTools.GetFormatNum (m_Profit, false));

		TaskInfo taskInfo = TaskModel.Instance.GetCurrentTaskInfo ();
		int taskId = taskInfo.taskId;
		m_Prestige = ConfigLoader.Instance.TaskConfig.GetTaskConfig (taskId).prestige;

		m_TextPrestige.text = HESingleton<Localizatron>.Instance.Translate ("task_award_num", "num", m_Prestige.ToString());

		string npc = taskInfo.NPCName;

		m_TextTitle.text = HESingleton<Localizatron>.Instance.Translate ("task_complete_window_title", "npc", npc);
		m_TextTaskProgress.text = HESingleton<Localizatron>.Instance.Translate ("task_complete_window_progress", new string[]{ "current", "total" }, new string[]{ taskInfo.taskIndex.ToString (), TaskModel.TASK_NUM_EVERY_DAY.ToString () });
	}
	#endregion
}
