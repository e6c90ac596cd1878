/*
 * Indexes tasks by taskId and draws a random task whose id is outside a given set.
 */
using System;
using System.Collections.Generic;
using Voyage;
using UnityEngine;

[Serializable]
public class TaskConfig : ConfigWithItemList<Task>
{
	private Dictionary<int, Task> m_TaskList = new Dictionary<int, Task>();

	public override void AfterLoad()
	{
		// Add throws on a repeated taskId.
		foreach (Task item in this.ItemList) {
			this.m_TaskList.Add(item.taskId, item);
		}
	}

	public Task GetTaskConfig(int taskId)
	{
		return this.m_TaskList[taskId];
	}

	public Task RandomTask(params int[] excludeIds)
	{
		List<int> taskIds = new List<int>();
		taskIds.InsertRange(0, this.m_TaskList.Keys);
		foreach (int excludeId in excludeIds) {
			// Ids that are not in the table are ignored.
			taskIds.Remove(excludeId);
		}
		// If every id is excluded, the list is empty and indexing it throws.
		int taskId = taskIds[UnityEngine.Random.Range(0, taskIds.Count)];
		return this.m_TaskList[taskId];
	}
}
