// Stands in for Unity's UnityEngine.Application: the game is always playing; OpenURL only logs
// the address; Quit writes the preferences and ends the real-time loop after the current frame,
// which then sends OnApplicationQuit.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }

        /// <summary>Nothing is opened headless: the address is logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            EngineLoop.RequestQuit();
        }
    }
}
