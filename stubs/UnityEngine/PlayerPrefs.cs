// Stands in for UnityEngine.PlayerPrefs (Unity engine): int, float and string settings kept between runs
// in the file EngineHost.PlayerPrefsPath, read on first use and rewritten on every change.
// The file has one key a line: type letter (i, f, s), tab, key, tab, value; tabs, line breaks and
// backslashes in keys and values are written as \t, \n, \r and \\.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "i" : (kv.Value is float ? "f" : "s");
                string text = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
                    : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(loadedFrom));
            Directory.CreateDirectory(dir);
            File.WriteAllText(loadedFrom, sb.ToString(), new UTF8Encoding(false));
        }

        /// <summary>
        /// Unity keeps changes in memory and writes them to disk only on Save or when the
        /// application quits. This stub rewrites the whole file on every SetInt, SetFloat and
        /// SetString, and likewise on DeleteAll and on a DeleteKey that removed a key.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        // The keys of the current file, read again when the host names another file.
        static Dictionary<string, object> Values
        {
            get
            {
                string path = EngineHost.PlayerPrefsPath;
                if (values == null || loadedFrom != path)
                {
                    values = Load(path);
                    loadedFrom = path;
                }
                return values;
            }
        }

        static Dictionary<string, object> Load(string path)
        {
            Dictionary<string, object> read = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return read;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                int i;
                float f;
                if (parts[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    read[key] = i;
                }
                else if (parts[0] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                {
                    read[key] = f;
                }
                else if (parts[0] == "s")
                {
                    read[key] = text;
                }
            }
            return read;
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        // Forgets what was read; the file stays, so the next use reads it again.
        internal static void Reset()
        {
            values = null;
            loadedFrom = null;
        }
    }
}
