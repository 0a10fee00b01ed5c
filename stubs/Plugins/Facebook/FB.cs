// Stands in for the Facebook SDK for Unity (Facebook.Unity.FB): only FB.Init, which the platform
// start (PlatformManager.Android.cs) waits on. Headless there is no SDK to start, so Init reports
// completion at once.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        /// <summary>Calls onInitComplete straight away.</summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }
    }
}
