// Stands in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics), called by AnalyticManager
// and AnalyticFunnelManager. Events are fire-and-forget and nothing in the game reads them back,
// so every call does nothing.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
        }

        public static void SetCustomId(string customId)
        {
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
        }
    }
}
