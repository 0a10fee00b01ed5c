// Stands in for Unity's UnityEngine.Analytics.Analytics: nothing is sent headless.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void SetUserId(string userId)
        {
        }
    }
}
