using System;
using System.Collections.Generic;

/// <summary>
/// Indexes distances by port pair in both directions; a pair with no row throws.
/// </summary>
[Serializable]
public class PortDistanceConfig : ConfigWithItemList<PortDistance>
{
	private Dictionary<long, PortDistance> m_DistanceList = new Dictionary<long, PortDistance>();

	public override void AfterLoad()
	{
		foreach (PortDistance portDistance in this.ItemList) {
			this.m_DistanceList.Add(PairKey(portDistance.startPort, portDistance.endPort), portDistance);
			this.m_DistanceList.Add(PairKey(portDistance.endPort, portDistance.startPort), portDistance);
		}
	}

	public PortDistance GetDistanceConfig(int startPort, int endPort)
	{
		return this.m_DistanceList[PairKey(startPort, endPort)];
	}

	/// <summary>
	/// Every ship sails the same distance between two ports; ships differ in speed only.
	/// </summary>
	public float GetPortDistance(EShipType shipType, int startPort, int endPort)
	{
		return this.GetDistanceConfig(startPort, endPort).distance;
	}

	private static long PairKey(int startPort, int endPort)
	{
		return ((long)startPort << 32) | (uint)endPort;
	}
}
