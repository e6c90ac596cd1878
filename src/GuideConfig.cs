using System;
using System.Collections.Generic;

/// <summary>
/// Indexes guides by id; a repeated id throws while loading and an unknown id throws on lookup.
/// </summary>
[Serializable]
public class GuideConfig : ConfigWithItemList<Guide>
{
	private Dictionary<int, Guide> m_GuideList = new Dictionary<int, Guide>();

	public override void AfterLoad()
	{
		foreach (Guide guide in this.ItemList) {
			this.m_GuideList.Add(guide.id, guide);
		}
	}

	public Guide GetGuide(int guideId)
	{
		return this.m_GuideList[guideId];
	}
}
