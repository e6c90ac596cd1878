using System;

[Serializable]
public class FriendRequestInfo
{
	/// <summary>
	/// Intimacy=2:接受好友邀请，Intimacy=5:请求助力解锁船长 Intimacy=6:请求助力解锁大副
	/// </summary>
	public int npcId;

	/// <summary>
	/// Friend identifier.
	/// </summary>
	public string fId;

	/// <summary>
	/// Friend head image url
	/// </summary>
	public string headUrl;

	/// <summary>
	/// Friend name
	/// </summary>
	public string fName;

	/// <summary>
	/// create time(ms)
	/// </summary>
	public long time;

	/// <summary>
	/// request/accept
	/// </summary>
	public string type;

	public string id;

	public override string ToString()
	{
		return string.Format ("[InviteInfo], friendId:{0}, friendName:{1}, npcId:{2}", fId, fName, npcId);
	}
}
