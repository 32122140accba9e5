// Stand-in for UnityEngine.SceneManagement (no scene files: loading a scene destroys the objects
// not kept by DontDestroyOnLoad, then the host builds the new scene on sceneLoaded).
using System;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        private static string activeScene = "";

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeScene };
        }

        // Done at once; an exception of a subscriber is logged like any script's.
        public static void LoadScene(string sceneName)
        {
            Engine.UnloadScene();
            activeScene = sceneName;
            if (sceneLoaded == null)
                return;
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    handler(GetActiveScene(), LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Engine.Log(e);
                }
            }
        }

        internal static void Clear()
        {
            activeScene = "";
            sceneLoaded = null;
        }
    }
}
