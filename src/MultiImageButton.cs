using UnityEngine.UI;

/// <summary>
/// Button whose pressed and normal looks span several images; HoldButton builds on it.
/// </summary>
public class MultiImageButton : Button
{
}
