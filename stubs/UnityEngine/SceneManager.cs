// Stands in for UnityEngine.SceneManagement: working replacement without scene files (a load names the active scene,
// destroys the root objects not kept by DontDestroyOnLoad and raises sceneLoaded).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }

        SceneManager.SceneData data => SceneManager.scenes.TryGetValue(handle, out var d) ? d : null;
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        public bool IsValid() { return data != null; }

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.objects)
                if (go.sceneHandle == handle && go.transform.parentField == null) roots.Add(go);
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public string loadedName;
            public bool isLoaded = true;
            public string name => loadedName ?? (BuildScenes().Length > 0 ? BuildScenes()[0] : "SampleScene");
            public int buildIndex => Array.IndexOf(BuildScenes(), name);
        }

        internal static readonly Dictionary<int, SceneData> scenes = new Dictionary<int, SceneData>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        internal static int activeHandle, dontDestroyHandle;
        static int nextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() { Reset(); }

        public static Scene GetActiveScene() { return new Scene(activeHandle); }

        // As in Unity the load completes on the next frame; an async load waits for allowSceneActivation.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        internal static void ProcessLoads()
        {
            foreach (var p in pending.ToArray())
            {
                if (!p.op.allowSceneActivation) { p.op.progress = 0.9f; continue; }
                pending.Remove(p);
                if (p.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in EngineLoop.objects.ToArray())
                        if (go.sceneHandle != dontDestroyHandle && go.transform.parentField == null) Object.DestroyNow(go);
                    foreach (var d in scenes)
                        if (d.Key != dontDestroyHandle) d.Value.isLoaded = false;
                }
                int handle = Add(p.name);
                if (p.mode == LoadSceneMode.Single) activeHandle = handle;
                p.op.Complete();
                sceneLoaded?.Invoke(new Scene(handle), p.mode);
            }
        }

        static int Add(string name)
        {
            scenes[++nextHandle] = new SceneData { loadedName = name };
            return nextHandle;
        }

        // The build's scene list is the game's WidgetSatchelScene enum (member order = build index); the first scene is active at start.
        static Type sceneEnum;
        static string[] BuildScenes()
        {
            if (sceneEnum == null)
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    if ((sceneEnum = a.GetType("WidgetSatchelScene")) != null) break;
            return sceneEnum != null ? Enum.GetNames(sceneEnum) : new string[0];
        }

        internal static void Reset()
        {
            scenes.Clear();
            pending.Clear();
            sceneLoaded = null;
            activeHandle = Add(null);
            dontDestroyHandle = Add("DontDestroyOnLoad");
        }
    }
}
