using System;

/// <summary>
/// The distance between two ports, the same both ways. showVideoBtn 1 offers the video that
/// finishes the voyage.
/// </summary>
[Serializable]
public class PortDistance
{
	public int startPort;

	public int endPort;

	public float distance;

	public int showVideoBtn;

	public bool ShowVideoBtn {
		get {
			return this.showVideoBtn == 1;
		}
	}
}
