// Replacement for FileBasedPrefs (an asset-store package): the game's values in one save file,
// saveData.txt in Application.persistentDataPath, read at first use and written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class FileBasedPrefs
{
    private const string SaveFileName = "saveData.txt";
    private static Dictionary<string, string> _values;
    private static string _loadedPath;

    private static Dictionary<string, string> Values
    {
        get
        {
            var path = GetSaveFilePath();
            if (_values == null || _loadedPath != path)
            {
                _loadedPath = path;
                _values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }
            return _values;
        }
    }

    public static string GetSaveFilePath() => Path.Combine(Application.persistentDataPath, SaveFileName);

    public static bool HasKey(string key) => Values.ContainsKey(key);

    public static int GetInt(string key, int defaultValue = 0) =>
        Values.TryGetValue(key, out var value) && int.TryParse(value, out var result) ? result : defaultValue;

    public static bool GetBool(string key, bool defaultValue = false) =>
        Values.TryGetValue(key, out var value) && bool.TryParse(value, out var result) ? result : defaultValue;

    public static string GetString(string key, string defaultValue = "") => Values.GetValueOrDefault(key, defaultValue);

    public static void SetInt(string key, int value) => Set(key, value.ToString());
    public static void SetBool(string key, bool value) => Set(key, value.ToString());
    public static void SetString(string key, string value) => Set(key, value);

    public static void ManualySave()
    {
        var path = GetSaveFilePath();
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonSerializer.Serialize(Values));
    }

    private static void Set(string key, string value)
    {
        Values[key] = value;
        ManualySave();
    }
}
