// Stands in for the GameAnalytics SDK's progression status (GameAnalyticsSDK.GAProgressionStatus).
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Complete
    }
}
