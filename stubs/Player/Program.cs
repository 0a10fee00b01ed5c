// Stands in for the Unity player: registers the scenes, keeps PlayerPrefs in a file of the working
// folder, points the game's server setting at this machine unless it is set, loads build index 0
// and runs the frame loop in real time until the game quits (or Ctrl+C), then saves PlayerPrefs.
// The game's Debug log goes to the console (the engine stand-in writes it).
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
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TELVILIO_SERVER_URL")))
            {
                // The game's server setting points at the server stand-in on this machine.
                Environment.SetEnvironmentVariable("TELVILIO_SERVER_URL", "http://127.0.0.1:8080/");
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
