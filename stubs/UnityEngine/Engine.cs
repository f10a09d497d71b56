// Stand-in for the Unity engine (not Unity's code): the frame loop, time, randomness and the console,
// with only the members that the project and the Player host call.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine;

/// <summary>For the host only: plays the frames that Unity would play.</summary>
public static class Engine
{
    /// <summary>The objects of the loaded scenes, in the order they were made.</summary>
    public static readonly List<GameObject> Objects = new List<GameObject>();
    internal static readonly List<GameObject> s_Destroyed = new List<GameObject>();
    internal static int s_Frame;

    /// <summary>Plays one frame of 1/64 s: every active MonoBehaviour, then the frame's destroys and scene loads.</summary>
    public static void PlayFrame()
    {
        foreach (GameObject gameObject in Objects.ToArray())
        {
            foreach (Component component in gameObject.activeInHierarchy ? gameObject.Components : new Component[0])
            {
                try
                {
                    (component as MonoBehaviour)?.Tick();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.InnerException ?? e);
                }
            }
        }
        s_Destroyed.ForEach(gameObject => gameObject.Remove());
        s_Destroyed.Clear();
        SceneManager.LoadPending();
        s_Frame++;
    }

    /// <summary>Unloads everything and starts the clock again.</summary>
    public static void Reset()
    {
        Objects.Clear();
        s_Destroyed.Clear();
        s_Frame = 0;
        SceneManager.Reset();
    }
}

public static class Time
{
    public static float deltaTime => 1 / 64f;
    public static float time => Engine.s_Frame * deltaTime;
}

public static class Random
{
    private static System.Random s_Random = new System.Random();

    public static void InitState(int seed) => s_Random = new System.Random(seed);

    /// <summary>An int from min up to, but not including, max.</summary>
    public static int Range(int min, int max) => s_Random.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}
