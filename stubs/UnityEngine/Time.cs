// Stand-in for UnityEngine.Time: the clock that EngineLoop advances each frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }
}
