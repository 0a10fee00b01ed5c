// Stands in for the Unity player: registers the scenes, keeps PlayerPrefs in a file of the working
// folder, loads build index 0 and runs the frame loop in real time until the game quits (or Ctrl+C),
// then saves PlayerPrefs. The game's Debug log goes to the console (the engine stand-in writes it).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS")))
            {
                Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json"));
            }
            Scenes.Register();
            SceneManager.LoadScene(0);
            bool stop = false;
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };
            EngineLoop.RunRealTime(() => stop);
            // The player writes PlayerPrefs to disk when the application quits.
            PlayerPrefs.Save();
            return 0;
        }
    }
}
