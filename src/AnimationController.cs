/*
 * Gives a GameObject two ways to remove itself: destroy it outright, or only deactivate it so it
 * can be shown again.
 */
using System;
using Voyage;
using UnityEngine;

public class AnimationController : MonoBehaviour
{
	public void DestroyGameObjectWhenAnimationComplete()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void HideGameObjectWhenAnimationComplete()
	{
		base.gameObject.SetActive(false);
	}
}
