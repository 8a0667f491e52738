// Stands in for UnityEngine.Time (Unity engine): the game clock that EngineHost.Step advances.
namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return Scheduler.inFixedStep ? fixedTime : (float)Scheduler.time; }
        }

        public static float deltaTime
        {
            get { return Scheduler.inFixedStep ? (float)Scheduler.FixedStep : Scheduler.deltaTime; }
        }

        public static float fixedTime
        {
            get { return (float)(Scheduler.fixedSteps * Scheduler.FixedStep); }
        }

        public static int frameCount
        {
            get { return Scheduler.frameCount; }
        }
    }
}
