using System;

[Serializable]
public class PortInfo
{
	/// <summary>
	/// 港口ID
	/// </summary>
	public int PortId;
	/// <summary>
	/// 是否解锁剧情
	/// </summary>
	public int UnlockLevel = 0;
	/// <summary>
	/// 总的探索次数
	/// </summary>
	public int ExploreTimes = 0;
	/// <summary>
	/// 总共掉落的钻石数
	/// </summary>
	public int TotalDiamonds = 0;
	/// <summary>
	/// 已经获取宝箱
	/// </summary>
	public bool GotTreasure = false;

	/// <summary>
	/// 投资等级
	/// </summary>
	public int InvestLevel = 0;
	/// <summary>
	/// 是否已经到达。MainShipRouteInfo.endPort <= PortInfo.id
	/// </summary>
	public bool Reached = false;

	/// <summary>
	/// Greater than zero while an investment is in progress; Investing() reads only this.
	/// </summary>
	public long InvestSpecialtyEndTime;

	/// <summary>
	/// 当前是否处于投资状态
	/// </summary>
	/// <returns></returns>
	public bool Investing ()
	{
		return InvestSpecialtyEndTime > 0L;
	}
    /// <summary>
    /// 投资直接导致的收益率提升
    /// </summary>
    public int ProfitAddition
    {
        get
        {
            // A port with specialty id 0 gets no profit addition at whatever investment level.
            int specialtyId = ConfigLoader.Instance.PortConfig.GetPortConfig(this.PortId).specialtyId;
            if (specialtyId == 0)
            {
                return 0;
            }
            return ConfigLoader.Instance.SpecialityConfig.GetSpecialityConfig(specialtyId).GetInvestEffect(InvestLevel);
        }
    }
}
