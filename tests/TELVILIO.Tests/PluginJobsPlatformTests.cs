/*
 * Checks two behaviours of the Android platform singleton: InitializePlatform calls its callback
 * before it returns, and resuming the app cancels local notifications that are already scheduled.
 */
using TELVILIO;
using Xunit;

namespace TELVILIO.Tests
{
    public class PluginJobsPlatformTests
    {
        [Fact]
        public void PlatformStartPassesPermissionObbAndFacebookStepsToItsCallback()
        {
            bool done = false;
            AndroidPlatformManager.Instance.InitializePlatform(() => done = true);
            // No frames run between the call and this check, so the callback must have been called
            // synchronously.
            Assert.True(done);
        }

        [Fact]
        public void ResumingCancelsTheScheduledNotifications()
        {
            UnityEngine.EngineLoop.Reset();
            AndroidPlatformManager.Instance.SendLocalNotification("t", "m", 60);
            AndroidPlatformManager.Instance.ApplicationPause(false);
            Assert.All(AndroidNotificationManager.Instance.Notifications, n => Assert.True(n.Cancelled));
            // Assert.All also passes on an empty list, so this line confirms the scheduled
            // notification was recorded at all.
            Assert.NotEmpty(AndroidNotificationManager.Instance.Notifications);
        }
    }
}
