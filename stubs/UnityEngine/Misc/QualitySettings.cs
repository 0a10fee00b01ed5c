// Stands in for Unity's UnityEngine.QualitySettings: the current quality level, held as set.
// The game's levels are 0 (simple) and 1 (fantastic); it starts at the highest.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int _level = 1;

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            _level = index;
        }
    }
}
