// Stand-in for the Unity engine, which no registry serves: scene loads, quitting, addresses,
// simulated time and the saved preferences.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// At the end of the frame every object gives way to the scene registered under the name.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.PendingLevel = name;
        }

        /// <summary>
        /// Ends the run after this frame; the preferences are saved, as on any quit.
        /// </summary>
        public static void Quit()
        {
            Engine.Quitting = true;
            PlayerPrefs.Save();
        }

        public static void OpenURL(string url)
        {
            Engine.Log.WriteLine("open: " + url);
        }
    }

    public static class WWW
    {
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame is a fixed step of simulated time.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Kept in memory and written by Save to a file, one value a line: its type, key and value.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string _filePath = "PlayerPrefs.txt";
        private static Dictionary<string, object> _values;

        /// <summary>
        /// Setting it forgets the values read so far, so they are read again from the new file.
        /// </summary>
        public static string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; _values = null; }
        }

        private static Dictionary<string, object> Values
        {
            get { return _values ?? (_values = Read()); }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var value) && value is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out var value) && value is float f ? f : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            File.WriteAllLines(_filePath, Values.Select(v => string.Format(CultureInfo.InvariantCulture,
                "{0} {1} {2}", v.Value is int ? "int" : "float", v.Key, v.Value)));
        }

        private static Dictionary<string, object> Read()
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(_filePath)) return values;
            foreach (var words in File.ReadAllLines(_filePath).Select(line => line.Split(' '))) {
                values[words[1]] = words[0] == "int"
                    ? (object) int.Parse(words[2], CultureInfo.InvariantCulture)
                    : float.Parse(words[2], CultureInfo.InvariantCulture);
            }
            return values;
        }
    }
}
