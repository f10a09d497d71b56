// Stand-in for the Unity engine, written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Engine
{
    public static readonly List<GameObject> Objects = new List<GameObject>();
    internal static readonly List<GameObject> s_Destroyed = new List<GameObject>();
    internal static int s_Frame;

    /// <summary>For the host: plays a frame of 1/64 s, every active MonoBehaviour, then the frame's destroys and scene loads.</summary>
    public static void PlayFrame()
    {
        foreach (GameObject gameObject in Objects.ToArray())
        {
            foreach (Component component in gameObject.activeInHierarchy ? gameObject.Components : new Component[0])
            {
                (component as MonoBehaviour)?.Tick();
            }
        }
        s_Destroyed.ForEach(gameObject => gameObject.Remove());
        s_Destroyed.Clear();
        SceneManager.LoadPending();
        s_Frame++;
    }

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
    /// <summary>
    /// Every frame lasts exactly 1/64 s here, and time only counts frames; in Unity both follow the
    /// real time that each frame takes.
    /// </summary>
    public static float deltaTime => 1 / 64f;
    public static float time => Engine.s_Frame * deltaTime;
}

public static class Random
{
    private static System.Random s_Random = new System.Random();

    public static void InitState(int seed) => s_Random = new System.Random(seed);

    public static int Range(int min, int max) => s_Random.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}

public static class Application
{
    /// <summary>
    /// This is fixed here; Unity returns the version set for the project.
    /// </summary>
    public static string version => "1.0";

    /// <summary>Set by the host.</summary>
    public static string persistentDataPath;

    public static event Action quitting;

    /// <summary>
    /// This only raises quitting here; a Unity player then closes the application.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}

public static class JsonUtility
{
    /// <summary>
    /// Unity's JsonUtility writes public and serialized private fields only; System.Text.Json, as
    /// set up here, also writes public settable properties and skips private fields.
    /// </summary>
    private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

    public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), s_Options);

    public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_Options);
}

/// <summary>The art is not shipped: a resource, or an asset of a bundle (any file), is a blank GameObject of its name.</summary>
public static class Resources
{
    public static T Load<T>(string path) where T : Object => GameObject.Asset(path) as T;
}

public class AssetBundle : Object
{
    private static readonly HashSet<string> s_Loaded = new HashSet<string>();

    public static AssetBundle LoadFromFile(string path) => File.Exists(path) && s_Loaded.Add(path) ? new AssetBundle { name = path } : null;

    public T LoadAsset<T>(string name) where T : Object => GameObject.Asset(name) as T;

    public void Unload(bool unloadAllLoadedObjects) => s_Loaded.Remove(name);
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2})");
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    /// <summary>The angles in degrees, applied about z, then x, then y.</summary>
    public Vector3 eulerAngles => new Vector3(
        Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        Degrees(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
        Degrees(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

    public static Quaternion Euler(float x, float y, float z) => Axis(0, y, 0) * Axis(x, 0, 0) * Axis(0, 0, z);

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        Quaternion turned = rotation * new Quaternion(point.x, point.y, point.z, 0) * Inverse(rotation);
        return new Vector3(turned.x, turned.y, turned.z);
    }

    /// <summary>A turn of the one angle that is not 0, in degrees, about its axis.</summary>
    private static Quaternion Axis(float x, float y, float z)
    {
        float half = (x + y + z) * MathF.PI / 360;
        float sin = MathF.Sin(half);
        return new Quaternion(x != 0 ? sin : 0, y != 0 ? sin : 0, z != 0 ? sin : 0, MathF.Cos(half));
    }

    private static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
}
