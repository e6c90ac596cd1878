using System;

/// <summary>
/// Row of PortPointForWorldConfig.
/// </summary>
[Serializable]
public class PortPoint
{
	public int portId;
}
