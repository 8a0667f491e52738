// Stands in for UnityEngine.QualitySettings (Unity engine): the chosen quality level, kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        const int DefaultLevel = 3;
        static int level = DefaultLevel;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        internal static void Reset()
        {
            level = DefaultLevel;
        }
    }
}
