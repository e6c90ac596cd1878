using System;
using System.Collections.Generic;

/// <summary>
/// Indexes ports by id and by rumour; an unknown id throws. A port is locked while the player's
/// level is below its limitLevel.
/// </summary>
[Serializable]
public class PortConfig : ConfigWithItemList<SinglePortConfig>
{
	private Dictionary<int, SinglePortConfig> m_PortList = new Dictionary<int, SinglePortConfig>();

	private Dictionary<int, SinglePortConfig> m_Rumour2Port = new Dictionary<int, SinglePortConfig>();

	public override void AfterLoad()
	{
		foreach (SinglePortConfig port in this.ItemList) {
			this.m_PortList.Add(port.id, port);
			this.m_Rumour2Port.Add(port.rumourId, port);
		}
	}

	public SinglePortConfig GetPortConfig(int portId)
	{
		return this.m_PortList[portId];
	}

	public SinglePortConfig GetPortConfigByRumourId(int rumourId)
	{
		return this.m_Rumour2Port[rumourId];
	}

	public List<SinglePortConfig> GetPortListByArea(int areaId)
	{
		return this.ItemList.FindAll(port => port.area == areaId);
	}

	/// <summary>
	/// True when no port of the area is both unlocked and reached.
	/// </summary>
	public bool AllPortLockedOrUnreachedInArea(int areaId)
	{
		int level = UserInfoModel.Instance.UserInfo.Level;
		foreach (SinglePortConfig port in this.GetPortListByArea(areaId)) {
			if (port.limitLevel <= level && PortModel.Instance.GetPortInfo(port.id).Reached) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The locked ports that the next unlocking level opens, keyed by port id in config order;
	/// empty when every port is unlocked.
	/// </summary>
	public Dictionary<int, SinglePortConfig> GetNextTobeUnlockPortList()
	{
		int level = UserInfoModel.Instance.UserInfo.Level;
		int nextLevel = int.MaxValue;
		foreach (SinglePortConfig port in this.ItemList) {
			if (port.limitLevel > level && port.limitLevel < nextLevel) {
				nextLevel = port.limitLevel;
			}
		}
		Dictionary<int, SinglePortConfig> ports = new Dictionary<int, SinglePortConfig>();
		foreach (SinglePortConfig port in this.ItemList) {
			if (port.limitLevel == nextLevel) {
				ports.Add(port.id, port);
			}
		}
		return ports;
	}
}
