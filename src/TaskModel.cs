using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The day's delivery tasks: TASK_NUM_EVERY_DAY a natural day, each from the port where the idle
/// main ship lies, carrying its speciality to another port the player has reached.
/// </summary>
public class TaskModel : AbstractModel
{
	public const int TASK_NUM_EVERY_DAY = 5;
	public const int TASK_REFRESH_COST = 5;
	public const int TASK_UNLOCK_LEVEL = 6;

	[SerializeField]
	private TaskInfo m_TaskInfo = new TaskInfo();

	public static TaskModel Instance
	{
		get
		{
			return GetInstance<TaskModel>();
		}
	}

	#region Overrides of AbstractModel
	/// <summary>
	/// A task is also offered at once when the ship turns idle or tasks unlock, so the hover bar's
	/// entrance, which checks on these events, finds it.
	/// </summary>
	public override void AfterLoad()
	{
		RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, Update);
		RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, Update);
	}

	public override void OnApplicationPause(bool paused) {}

	/// <summary>
	/// Once tasks are unlocked and none is under way, a new day starts the count again, and a
	/// task is offered whenever the idle ship lies at another port than the offered task's, or
	/// none is offered while the day's count lasts.
	/// </summary>
	public override void Update()
	{
		if (m_TaskInfo.accepted || !UserInfoModel.Instance.IsFunctionAvailable(EFunction.Task))
		{
			return;
		}
		long now = HEUtils.GetTimeStamp();
		if (!CommonFunc.InSameNaturalDay(m_TaskInfo.refreshTime, now))
		{
			m_TaskInfo.refreshTime = now;
			m_TaskInfo.taskIndex = 1;
			m_TaskInfo.taskId = 0;
			SetDataModified();
		}
		MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
		if (shipInfo.Status == EShipStatus.IDLE && m_TaskInfo.taskIndex <= TASK_NUM_EVERY_DAY && (m_TaskInfo.taskId <= 0 || m_TaskInfo.sourcePort != shipInfo.CurrentPort))
		{
			RandomTask();
		}
	}
	#endregion

	public TaskInfo GetCurrentTaskInfo()
	{
		return m_TaskInfo;
	}

	/// <summary>
	/// Draws another task than the current one. A port without a speciality, or no other reached
	/// port to sail to, leaves no task on offer.
	/// </summary>
	public void RandomTask()
	{
		int currentPort = MainShipModel.Instance.MainShipInfo.CurrentPort;
		List<int> targets = new List<int>();
		foreach (SinglePortConfig port in ConfigLoader.Instance.PortConfig.ItemList)
		{
			if (port.id != currentPort && PortModel.Instance.GetPortInfo(port.id).Reached)
			{
				targets.Add(port.id);
			}
		}
		int lastTaskId = m_TaskInfo.taskId;
		m_TaskInfo.taskId = 0;
		m_TaskInfo.sourcePort = currentPort;
		if (targets.Count > 0 && ConfigLoader.Instance.PortConfig.GetPortConfig(currentPort).specialtyId > 0)
		{
			Task task = ConfigLoader.Instance.TaskConfig.RandomTask(lastTaskId);
			m_TaskInfo.taskId = task.taskId;
			m_TaskInfo.npcNameId = task.RandomNameId();
			m_TaskInfo.npcHeadId = task.RandomHeadId();
			m_TaskInfo.targetPort = targets[Random.Range(0, targets.Count)];
		}
		SetDataModified();
	}

	public void AcceptTask()
	{
		m_TaskInfo.accepted = true;
		SetDataModified();
		DispatchEvent(ETaskModelEvent.TASK_START);
	}

	/// <summary>
	/// The finished task keeps its ports until the next one is drawn, once the ship lies idle.
	/// </summary>
	public void TaskComplete()
	{
		m_TaskInfo.finishedTaskList.Add(m_TaskInfo.taskId);
		m_TaskInfo.taskIndex++;
		m_TaskInfo.taskId = 0;
		m_TaskInfo.accepted = false;
		SetDataModified();
	}
}
