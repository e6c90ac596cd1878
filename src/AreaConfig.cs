using System;
using System.Collections.Generic;

/// <summary>
/// Indexes the areas by id and keeps the lowest and highest id, between which the port list steps.
/// </summary>
[Serializable]
public class AreaConfig : ConfigWithItemList<Area>
{
	private Dictionary<int, Area> m_AreaList = new Dictionary<int, Area>();

	private int m_MinAreaId = int.MaxValue;

	private int m_MaxAreaId = int.MinValue;

	public Dictionary<int, Area> AreaList {
		get {
			return this.m_AreaList;
		}
	}

	public int MinAreaId {
		get {
			return this.m_MinAreaId;
		}
	}

	public int MaxAreaId {
		get {
			return this.m_MaxAreaId;
		}
	}

	public override void AfterLoad()
	{
		foreach (Area area in this.ItemList) {
			area.Parse();
			this.m_AreaList.Add(area.areaId, area);
			this.m_MinAreaId = Math.Min(this.m_MinAreaId, area.areaId);
			this.m_MaxAreaId = Math.Max(this.m_MaxAreaId, area.areaId);
		}
	}
}
