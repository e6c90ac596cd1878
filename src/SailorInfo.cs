using System;

[Serializable]
public class SailorInfo
{
	public int SailorId;
	/// <summary>
	/// 招募的时间，0为未雇佣
	/// </summary>
	public long EmployedTime;

	/// <summary>
	/// 用于解锁的好友ID
	/// </summary>
	public string HelpUnlockFriendId;

	/// <summary>
	/// 用于解锁的好友名字
	/// </summary>
	public string HelpUnlockFriendName;

	/// <summary>
	/// 用于解锁的好友头像Url
	/// </summary>
	public string HelpUnlockFriendHeadUrl;

	/// <summary>
	/// 点钻石解锁
	/// </summary>
	public bool CostDimaondUnlock;
}
