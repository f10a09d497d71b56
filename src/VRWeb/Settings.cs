/*
 * Saves user and avatar profiles as JSON, one file per key, in a folder of that kind under the
 * persistent data path. Listing gives the folder's .json paths sorted, or none when the folder is
 * missing. Saving creates the folder when needed and overwrites any file with the same key.
 */
using System;
using System.IO;
using Nuro.VrWeb.Utils;
using UnityEngine;

namespace Nuro.VRWeb.Utils;

/// <summary>A user's profile, saved as one JSON file per UUID.</summary>
[Serializable]
public class UserSettings
{
    /// <summary>
    /// The profile in use; the portal and scene code read its URIs, UUID and PersistentParams.
    /// </summary>
    public static UserSettings global;

    public string UUID;
    public string FirstName;
    public string Lastname;
    public string Handle;
    public string InitialLaunchUri;
    public string CurrentUri;

    /// <summary>
    /// Each read builds a new UserPreferences; the profile keeps none.
    /// </summary>
    public UserPreferences PersistentParams => new UserPreferences();

    public static string[] ListUserSettingsFileNames() => ListFiles("users");

    public static UserSettings Load(string fileName) => JsonUtility.FromJson<UserSettings>(File.ReadAllText(fileName));

    /// <summary>
    /// A null settings writes nothing. A null UUID names the file ".json".
    /// </summary>
    public static void Save(UserSettings settings) => SaveFile("users", settings?.UUID, settings);

    internal static string[] ListFiles(string folder)
    {
        string path = Path.Combine(Application.persistentDataPath, folder);
        string[] files = Directory.Exists(path) ? Directory.GetFiles(path, "*.json") : new string[0];
        Array.Sort(files);
        return files;
    }

    internal static void SaveFile(string folder, string name, object settings)
    {
        if (settings != null)
        {
            string path = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, folder)).FullName;
            // JsonUtility writes only the instance fields, not global or PersistentParams.
            File.WriteAllText(Path.Combine(path, name + ".json"), JsonUtility.ToJson(settings));
        }
    }
}

/// <summary>An avatar, saved as one JSON file per prefab name.</summary>
[Serializable]
public class AvatarSettings
{
    public static AvatarSettings global;

    public string PrivateAvatarUri;
    public string PrivateAvatarPrefabName;

    public static string[] ListAvatarSettingsFileNames() => UserSettings.ListFiles("avatars");

    public static AvatarSettings Load(string fileName) => JsonUtility.FromJson<AvatarSettings>(File.ReadAllText(fileName));

    public static void Save(AvatarSettings settings) => UserSettings.SaveFile("avatars", settings.PrivateAvatarPrefabName, settings);
}
