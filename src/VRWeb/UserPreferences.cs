/*
 * Keeps name=value preferences in preferences.txt under the data folder: Load fills a static
 * dictionary shared by every instance, GetParamAsString reads it, and SetParam rewrites the whole
 * file on each change. Load must run before any read or write.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Nuro.VrWeb.Utils;

/// <summary>The hopper's preferences, kept as name=value lines in one file.</summary>
public class UserPreferences
{
    private static Dictionary<string, string> s_Values;

    private static string FilePath => Path.Combine(Application.persistentDataPath, "preferences.txt");

    public static void Load()
    {
        // Each line is split at its first =, so a value may itself contain =.
        s_Values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
    }

    public string GetParamAsString(string name, string defaultValue) => s_Values.GetValueOrDefault(name, defaultValue);

    public void SetParam(string name, string value)
    {
        s_Values[name] = value;
        File.WriteAllLines(FilePath, s_Values.Select(pair => pair.Key + "=" + pair.Value));
    }
}

public static class ApplicationHelper
{
    public static void CloseApplication() => Application.Quit();
}
