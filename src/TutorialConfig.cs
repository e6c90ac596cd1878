/*
 * Maps each tutorial key to its step row. AfterLoad creates a new dictionary on every call, and
 * GetConfigByKey needs it to have run.
 */
using System;
using System.Collections.Generic;
using Voyage;

[Serializable]
public class TutorialConfig : ConfigWithItemList<TutorialInfo>
{
	private Dictionary<string, TutorialInfo> m_Dict;

	public override void AfterLoad()
	{
		this.m_Dict = new Dictionary<string, TutorialInfo>();
		for (int i = 0; i < this.ItemList.Count; i++) {
			// A repeated tutorialKey throws here.
			this.m_Dict.Add(this.ItemList[i].tutorialKey, this.ItemList[i]);
		}
	}

	public TutorialInfo GetConfigByKey(string tutorialKey)
	{
		// An unknown key returns null; a null key throws ArgumentNullException.
		if (this.m_Dict.ContainsKey(tutorialKey)) {
			return this.m_Dict[tutorialKey];
		}
		return null;
	}
}
