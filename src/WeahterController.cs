using UnityEngine;

/// <summary>
/// The weather layer of the sailing screen, above BackgroundController's sea and sky; Sail holds it.
/// </summary>
public class WeahterController : MonoBehaviour
{
}
