/*
 * Records each visited link with a user id in one JSON file, newest first. Track reads the whole
 * file, puts the new entry at the front and writes everything back. With no file yet, it starts
 * from an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Nuro.VRWeb.Tracking;

/// <summary>The visited worlds, newest first, kept in one file.</summary>
[Serializable]
public class TrackHistory
{
    public List<TrackHistoryEntry> TrackList = new List<TrackHistoryEntry>();

    public bool IsTracklistEmpty => TrackList.Count == 0;

    private static string FilePath => Path.Combine(Application.persistentDataPath, "trackhistory.json");

    public static TrackHistory Load() => File.Exists(FilePath) ? JsonUtility.FromJson<TrackHistory>(File.ReadAllText(FilePath)) : new TrackHistory();

    public static void Track(string link, string guid)
    {
        TrackHistory history = Load();
        // Duplicates are kept, so visiting the same link twice adds two entries.
        history.TrackList.Insert(0, new TrackHistoryEntry { Link = link, Guid = guid });
        File.WriteAllText(FilePath, JsonUtility.ToJson(history));
    }
}

[Serializable]
public class TrackHistoryEntry
{
    public string Link;
    public string Guid;
}
