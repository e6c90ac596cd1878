using System;

[Serializable]
public class PirateInfo
{
	/// <summary>
	/// 总血量
	/// </summary>
	public int TotalBlood;
	/// <summary>
	/// 剩余血量
	/// </summary>
	public int RemainBlood;
	/// <summary>
	/// 是否已经赎回被抓的npc
	/// </summary>
	public bool GotRansom;
	/// <summary>
	/// 海盗出现的时间
	/// </summary>
	public long StartTime;
	/// <summary>
	/// 赎回金额
	/// </summary>
	public long Ransom;
}
