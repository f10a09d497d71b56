using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Nuro.VrWeb.Utils;

/// <summary>The hopper's preferences, kept as name=value lines in one file.</summary>
public static class UserPreferences
{
    public static Dictionary<string, string> Values { get; private set; }

    private static string FilePath => Path.Combine(Application.persistentDataPath, "preferences.txt");

    public static void Load()
    {
        Values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
    }

    public static void Save() => File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value));
}

public static class ApplicationHelper
{
    public static void CloseApplication() => Application.Quit();
}
