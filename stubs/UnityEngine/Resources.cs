// Stand-in for UnityEngine.Resources: text from Resources/<path>.json or .txt beside the binaries; other assets are
// blank placeholders named after their path; a prefab is a placeholder object outside the scene.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (!s_Loaded.TryGetValue((path, systemTypeInstance), out asset) || asset == null)
            {
                asset = Make(path, systemTypeInstance);
                s_Loaded[(path, systemTypeInstance)] = asset;
            }
            return asset;
        }

        /// <summary>
        /// Any type but TextAsset always gets an object here, a blank or placeholder one when
        /// nothing lies at the path; Unity's Resources.Load returns null for a missing asset.
        /// </summary>
        private static Object Make(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                foreach (string extension in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                    }
                }
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Placeholder.Prefab(Path.GetFileName(path));
                return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = path;
            return asset;
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
        }
    }
}
