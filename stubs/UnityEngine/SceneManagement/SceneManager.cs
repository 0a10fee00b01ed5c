// Stands in for Unity's UnityEngine.SceneManagement.SceneManager. Scenes are not files here: the
// start program (or a test) registers a builder per build index (EngineLoop.RegisterScene), and
// loading runs it. Loads and unloads complete on the next frame, as in Unity; a load held by
// allowSceneActivation = false stops at progress 0.9.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Replaces every loaded scene (DontDestroyOnLoad objects stay) with scene sceneBuildIndex, on the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineLoop.AddOperation(new AsyncOperation(() => Scenes.LoadNow(sceneBuildIndex, LoadSceneMode.Single)));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation(() => Scenes.LoadNow(sceneBuildIndex, mode));
            EngineLoop.AddOperation(op);
            return op;
        }

        /// <summary>Destroys the scene's objects on the next frame; null if the scene is not loaded.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = scene._data;
            if (data == null || !data.Loaded || data.Unloading || data == Scenes.DontDestroy)
            {
                return null;
            }
            data.Unloading = true;
            AsyncOperation op = new AsyncOperation(() => Scenes.UnloadNow(data));
            EngineLoop.AddOperation(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        }

        /// <summary>The loaded scene of that build index (an invalid one, build index -1, if none).</summary>
        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return new Scene(Scenes.Find(buildIndex));
        }

        /// <summary>Makes the scene the one new objects go to; false if it is not loaded.</summary>
        public static bool SetActiveScene(Scene scene)
        {
            if (scene._data == null || !scene._data.Loaded || scene._data == Scenes.DontDestroy)
            {
                Debug.LogError("SceneManager.SetActiveScene failed: the scene is not loaded.");
                return false;
            }
            Scenes.Active = scene._data;
            return true;
        }
    }
}
