/*
 * Saves a list as one JSON string under a PlayerPrefs key and reads it back. LoadList gives a new
 * empty list when the key is missing or holds an empty string. SaveList writes to storage at once
 * through PlayerPrefs.Save.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

//	リストをPlayerPrefsに保存する
public static class PlayerPrefsUtility
{
    public static List<T> LoadList<T>(string _key)
    {
        string json = PlayerPrefs.GetString(_key, string.Empty);
        if (string.IsNullOrEmpty(json))
        {
            return new List<T>();
        }
        // By default System.Text.Json maps public properties, not fields, so those are what
        // round-trip for T.
        return JsonSerializer.Deserialize<List<T>>(json);
    }

    public static void SaveList<T>(string _key, List<T> _list)
    {
        PlayerPrefs.SetString(_key, JsonSerializer.Serialize(_list));
        PlayerPrefs.Save();
    }
}
