/*
 * Keeps the loaded title list as it is; no index is built.
 */
using System;

[Serializable]
public class TitleConfig : ConfigWithItemList<TitleInfo>
{
	public override void AfterLoad()
	{
	}
}
