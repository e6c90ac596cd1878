// Stand-in for the network between the game and the outside services (App42, Facebook, the ad network, the store): an answer never comes inside the call, but at the engine's next frame tick (EngineLoop.Tick).
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class NextFrame
{
    private static List<Action> m_Pending = new List<Action>();

    static NextFrame()
    {
        // The answers for a scene that is gone are dropped with it.
        EngineLoop.Unloaded += () => m_Pending.Clear();
    }

    public static void Post(Action answer)
    {
        EngineLoop.Tick -= Run;
        EngineLoop.Tick += Run;
        m_Pending.Add(answer);
    }

    private static void Run()
    {
        EngineLoop.Tick -= Run;
        List<Action> answers = m_Pending;
        m_Pending = new List<Action>();
        foreach (Action answer in answers)
        {
            answer();
        }
    }
}
