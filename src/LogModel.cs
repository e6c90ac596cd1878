using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The captain's log, newest entry first.
/// </summary>
public class LogModel : AbstractModel
{
	[SerializeField]
	private List<LogInfo> m_LogList = new List<LogInfo>();

	public static LogModel Instance
	{
		get
		{
			return GetInstance<LogModel>();
		}
	}

	#region Overrides of AbstractModel
	public override void AfterLoad() {}

	public override void OnApplicationPause(bool paused) {}

	public override void Update() {}
	#endregion

	/// <summary>
	/// time is in ms; 0 stamps the entry now.
	/// </summary>
	public void AddLog(ELogType type, ELogCategory category, Hashtable data = null, long time = 0)
	{
		LogInfo log = new LogInfo(type, category, time == 0 ? HEUtils.GetTimeStamp() : time);
		log.SetLogData(data);
		m_LogList.Insert(0, log);
		SetDataModified();
	}

	public List<LogInfo> GetLogList()
	{
		return m_LogList;
	}
}
