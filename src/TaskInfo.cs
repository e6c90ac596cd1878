using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The task on offer: taskIndex is its number among the day's tasks, taskId 0 means none is on
/// offer. finishedTaskList keeps every task ever completed.
/// </summary>
[Serializable]
public class TaskInfo
{
	public int taskId;
	public int taskIndex;
	public int sourcePort;
	public int targetPort;
	public int npcNameId;
	public int npcHeadId;
	public bool accepted;

	/// <summary>
	/// ms; the day of the tasks counted by taskIndex.
	/// </summary>
	public long refreshTime;

	public List<int> finishedTaskList = new List<int>();

	public string NPCName
	{
		get { return Localizatron.Instance.Translate("task_npc_name_" + npcNameId); }
	}

	public Sprite NPCHead
	{
		get { return SpriteCache.Instance.LoadSprite("ICON/TaskNPC/" + npcHeadId); }
	}
}
