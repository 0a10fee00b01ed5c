/*
 * Static entry point for analytics. Initialize starts the GameAnalytics SDK. Start binds the user
 * ID to both GameAnalytics and Unity Analytics and creates the funnel manager. Each Log method
 * writes a tagged line to the Unity console before forwarding to that manager. Start has to run
 * before any Log call, because FunnelManager is null until then.
 */
using System;
using UnityEngine;


namespace TELVILIO
{
    public class AnalyticManager
    {
        /// <summary>
        /// Shared by all static calls and replaced on each Start, which re-reads the persisted
        /// analytics data through the new instance's constructor.
        /// </summary>
        private static AnalyticFunnelManager FunnelManager;

        public AnalyticManager()
        {
        }

        public static void Initialize()
        {
            GameAnalyticsSDK.GameAnalytics.Initialize();
        }

        public static void Start(string userID)
        {
            GameAnalyticsSDK.GameAnalytics.SetCustomId(userID);
            UnityEngine.Analytics.Analytics.SetUserId(userID);
            FunnelManager = new AnalyticFunnelManager();
        }

        public static void LogFunnelDirect(string funnelCode, string funnelEvent)
        {
            Debug.LogWarningFormat("[Funnel Direct] {0} - {1}",funnelCode, funnelEvent);
            FunnelManager.LogFunnelDirect(funnelCode, funnelEvent);
        }

        public static void LogFunnelProgress(string funnelCode, int value)
        {
			UnityEngine.Debug.LogWarningFormat ("[Funnel Progress] {0} - {1}", funnelCode, value);
            FunnelManager.LogFunnelProgress(funnelCode, value);
        }

        public static void LogFunnelProgressSplit(string baseFunnelCode, int subFunnelCode, int value)
        {
            Debug.LogWarningFormat("[Funnel Split] {0} - {1} - {2}", baseFunnelCode, subFunnelCode, value);
            FunnelManager.LogFunnelProgressSplit(baseFunnelCode, subFunnelCode, value);
        }

        public static void LogFunnelProgressCounter(string funnelCode, int counterInc)
        {
            Debug.LogWarningFormat("[Funnel Counter] {0} - {1}", funnelCode, counterInc);
            FunnelManager.LogFunnelProgressCounter(funnelCode,counterInc);
        }
        
        /// <summary>
        /// Sends 0 to every step funnel, which stores progress 0 and so lets later positive values
        /// be logged instead of being dropped.
        /// </summary>
        public static void LogInitialFunnelProgress()
        {
            LogFunnelProgress("funnel_ghlevel", 0);
            LogFunnelProgress("funnel_ghfurniture", 0);
            LogFunnelProgress("funnel_mmr",0);
            LogFunnelProgress("funnel_rank_play",0);
            LogFunnelProgress("funnel_rank_win",0);
            LogFunnelProgress("funnel_cup_play",0);
            LogFunnelProgress("funnel_dropchest",0);
            LogFunnelProgress("funnel_ovr",0);

            // Mission funnels 1 to 10 share one template, and each gets its own funnel code and
            // stored progress.
            for (int i = 1; i <= 10; i++)
            {
                LogFunnelProgressSplit("funnel_mission_{0}", i, 0);
            }
        }
    }
}
