// Stand-in for Unity (UnityEngine.SceneManagement): scenes are built by builders that the host
// registers (StandInPlayer.RegisterScene). LoadScene takes effect at the start of the next frame,
// before any Start/Update: Single first destroys every root object not marked DontDestroyOnLoad and
// makes the new scene the active one; Additive only adds the scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Load requests wait by name in pending, and ProcessPending runs them in order; a scene's
    /// build index is its place in builders, which is the order of registration. Each builder runs
    /// with Life suspended, and only the roots it added are passed to Life.Resume. If a builder
    /// throws, the exception is logged and the remaining requests still run.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        internal static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();
        internal static string active;

        internal static void Clear() { builders.Clear(); pending.Clear(); active = null; }

        public static Scene GetActiveScene() => new Scene(active, builders.FindIndex(b => b.Key == active));
        public static int sceneCountInBuildSettings => builders.Count;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!builders.Any(b => b.Key == sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending.Add((sceneName, mode));
        }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= builders.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded"); return; }
            LoadScene(builders[sceneBuildIndex].Key, mode);
        }

        // Called by the player loop at the start of a frame.
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var (name, mode) = pending[0];
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var root in GameObject.roots.ToArray())
                        if (!root.destroyed && !root.go.dontDestroyOnLoad) Object.DestroyImmediate(root.go);
                    active = name;
                }
                else if (active == null) active = name;
                var build = builders.First(b => b.Key == name).Value;
                var before = new HashSet<GameObject>(GameObject.roots.Select(r => r.go));
                Life.Suspend();
                try { build(); }
                catch (Exception e) { Debug.LogException(e); }
                finally { Life.Resume(GameObject.roots.Select(r => r.go).Where(g => !before.Contains(g)).ToArray()); }
            }
        }
    }
}
