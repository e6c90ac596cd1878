/*
 * Forwards a string event name to all AnimatorEvent subscribers; Dispatch is a no-op when none
 * subscribe.
 */
using UnityEngine;

public class AnimatorEventDispatcher : MonoBehaviour
{
    public delegate void AnimatorEventHandler(string eventName);

    public event AnimatorEventHandler AnimatorEvent;

    public void Dispatch(string eventName)
    {
        if (AnimatorEvent != null)
            AnimatorEvent(eventName);
    }
}
