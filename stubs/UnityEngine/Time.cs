// Stand-in for UnityEngine.Time, advanced by EngineLoop.RunFrame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// Unlike Unity, only this call moves time.
        /// </summary>
        internal static void Advance(float delta)
        {
            deltaTime = delta;
            time += delta;
            frameCount++;
        }
    }
}
