using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// String store that lasts between runs: one file of key and value lines under
/// Application.persistentDataPath, written on every change.
/// </summary>
public static class SaveSystem
{
    private static Dictionary<string, string> data;
    private static string loadedFrom;

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.txt"); }
    }

    private static Dictionary<string, string> Data
    {
        get
        {
            // Read again whenever the folder changes, so each save folder keeps its own data.
            if (data == null || loadedFrom != FilePath)
            {
                loadedFrom = FilePath;
                data = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0)
                        {
                            data[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
            }
            return data;
        }
    }

    public static void SetString(string key, string value)
    {
        Data[key] = value;
        Directory.CreateDirectory(Application.persistentDataPath);
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> pair in Data)
        {
            lines.Add(pair.Key + "\t" + pair.Value);
        }
        File.WriteAllLines(FilePath, lines);
    }

    public static string GetString(string key)
    {
        string value;
        return Data.TryGetValue(key, out value) ? value : "";
    }

    public static bool HasKey(string key)
    {
        return Data.ContainsKey(key);
    }
}
