/*
 * One tutorial step; the Location enum places the dialog and points the arrow, or None for
 * neither.
 */
using System;
using Voyage;

[Serializable]
public class TutorialInfo
{
	public enum Location
	{
		None,
		Top,
		Bottom
	}

	public int step;

	public string tutorialKey;

	public string dialogTextKey;

	public TutorialInfo.Location dialogLocation;

	public TutorialInfo.Location arrowDir;

	public bool needRaycast;

	public bool needHighlight;

	public int closeTap;

	public string param;
}
