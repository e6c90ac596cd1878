// Stand-in for UnityEngine.PlayerPrefs: the values live in a JSON file under Application.persistentDataPath,
// written on each change, so a restart finds the saved game.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
                        : new Dictionary<string, object>();
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) { Set(key, (long)value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        /// <summary>Drops the cache: the next read takes the file again (a new run of the app).</summary>
        internal static void Reset()
        {
            s_Values = null;
        }
    }
}
