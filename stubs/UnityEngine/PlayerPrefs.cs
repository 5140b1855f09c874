// Stand-in for Unity's PlayerPrefs: kept in a small text file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string loadedFrom;

        static PlayerPrefs()
        {
            Host.Resetting += () => loadedFrom = null;
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (loadedFrom != Application.persistentDataPath)
                {
                    Load();
                }
                return values;
            }
        }

        private static void Load()
        {
            loadedFrom = Application.persistentDataPath;
            values.Clear();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var parts = line.Split(' ');
                if (parts.Length != 3)
                {
                    continue;
                }
                var key = Uri.UnescapeDataString(parts[1]);
                var value = Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "int" && int.TryParse(value, out var number))
                {
                    values[key] = number;
                }
                else if (parts[0] == "string")
                {
                    values[key] = value;
                }
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var value) && value is int number ? number : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var value) && value is string text ? text : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>
        /// Nothing in this class writes the file except this call, while Unity also writes
        /// preferences to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            var lines = Values.Select(p => (p.Value is int ? "int " : "string ") + Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(p.Value.ToString()));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }
    }
}
