// Stand-in for Unity's UnityEngine.PlayerPrefs: keys kept in a file (setting PLAYERPREFS_PATH).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keys live in a JSON file of typed values: its path is the setting PLAYERPREFS_PATH, else playerprefs.json in the
    /// user's local application data folder. The file is read on first use (and again when the setting changes)
    /// and written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;
        private static string loadedPath;

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                if (!string.IsNullOrEmpty(path))
                    return path;
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(string.IsNullOrEmpty(folder) ? Directory.GetCurrentDirectory() : folder, "playerprefs.json");
            }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                string path = FilePath;
                // A changed PLAYERPREFS_PATH rereads the store from the new file and drops unsaved
                // changes; Unity has no such setting.
                if (values == null || path != loadedPath)
                {
                    loadedPath = path;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        /// <summary>
        /// Only this call writes the file; Unity also writes preferences when the application
        /// quits, so changes made here without Save are lost.
        /// </summary>
        public static void Save()
        {
            string path = FilePath;
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }

        public static int GetInt(string key, int defaultValue)
        {
            JsonElement value;
            return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number ? (int)value.GetDouble() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement value;
            return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number ? (float)value.GetDouble() : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            JsonElement value;
            return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = JsonSerializer.SerializeToElement((double)value);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }
    }
}
