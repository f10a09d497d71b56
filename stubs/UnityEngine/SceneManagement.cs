// Stand-in for the Unity engine's scene loading, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode
{
    Single,
    Additive
}

public struct Scene
{
    public string name;

    public bool isLoaded => SceneManager.s_Loaded.Contains(name);
}

public static class SceneManager
{
    /// <summary>For the host only: builds what each scene holds, by name.</summary>
    public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

    internal static readonly List<string> s_Loaded = new List<string>();
    private static readonly Queue<(string, LoadSceneMode)> s_Pending = new Queue<(string, LoadSceneMode)>();

    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

    /// <summary>Loads the scene at the end of the frame; Single first unloads all but what is kept on load.</summary>
    public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => s_Pending.Enqueue((sceneName, mode));

    public static Scene GetSceneByName(string name) => new Scene { name = name };

    internal static void LoadPending()
    {
        while (s_Pending.TryDequeue(out (string name, LoadSceneMode mode) load))
        {
            if (!scenes.TryGetValue(load.name, out Action build))
            {
                Debug.LogError("Scene '" + load.name + "' couldn't be loaded");
                continue;
            }
            if (load.mode == LoadSceneMode.Single)
            {
                Engine.Objects.Where(o => o.transform.parent == null && !o.m_Kept).ToList().ForEach(o => o.Remove());
                s_Loaded.Clear();
            }
            build();
            s_Loaded.Add(load.name);
            sceneLoaded?.Invoke(GetSceneByName(load.name), load.mode);
        }
    }

    internal static void Reset()
    {
        s_Loaded.Clear();
        s_Pending.Clear();
        sceneLoaded = null;
    }
}
