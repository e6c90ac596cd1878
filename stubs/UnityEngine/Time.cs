// Stand-in for UnityEngine.Time: the clock that EngineLoop advances each frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float step)
        {
            frameCount++;
            // The step is taken as given here; Unity caps deltaTime at maximumDeltaTime.
            deltaTime = step;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = 0;
            frameCount = 0;
        }
    }
}
