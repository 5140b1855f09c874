// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders the host registers, loaded at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        private static readonly List<string> names = new List<string>();
        private static readonly List<Action> builders = new List<Action>();
        private static Scene active = new Scene("");
        private static int pending = -1;

        static SceneManager()
        {
            Host.FrameEnded += LoadPending;
            Host.Resetting += () =>
            {
                active = new Scene("");
                pending = -1;
            };
        }

        public static void RegisterScene(string name, Action builder)
        {
            var index = names.IndexOf(name);
            if (index >= 0)
            {
                builders[index] = builder;
                return;
            }
            names.Add(name);
            builders.Add(builder);
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            var index = names.IndexOf(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
                return;
            }
            pending = index;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= names.Count)
            {
                Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.\nTo add a scene to the build settings use the menu File->Build Settings...");
                return;
            }
            pending = sceneBuildIndex;
        }

        private static void LoadPending()
        {
            if (pending < 0)
            {
                return;
            }
            var index = pending;
            pending = -1;
            foreach (var root in GameObject.All.Where(g => g.transform.parent == null).ToList())
            {
                Object.DestroyImmediate(root);
            }
            active = new Scene(names[index]);
            builders[index]();
        }
    }
}
