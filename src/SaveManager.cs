using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps every persistent value as invariant text, loaded once from a JSON file under
/// persistentDataPath and written back on each Set.
/// </summary>
public class SaveManager
{
    const string FILE_NAME = "save.json";

    SaveDictionnary _data;

    string FilePath { get { return Path.Combine(Application.persistentDataPath, FILE_NAME); } }

    public SaveManager()
    {
        _data = File.Exists(FilePath) ? JsonUtility.FromJson<SaveDictionnary>(File.ReadAllText(FilePath)) : new SaveDictionnary();
    }

    public T Get<T>(string key, T defaultValue)
    {
        string text;
        if (!_data.TryGetValue(key, out text))
        {
            return defaultValue;
        }
        return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    }

    public void Set<T>(string key, T value)
    {
        _data[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonUtility.ToJson(_data));
    }
}
