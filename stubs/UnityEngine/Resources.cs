// Stand-in of Unity's UnityEngine.Resources for running the game here: loads text assets and
// prefab files from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        private static string RootPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// A GameObject comes from "path.prefab"; a text asset from the file "path" with any other
        /// extension. The same path gives the same asset each time; null when there is no such file.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            bool prefab = type == typeof(GameObject) || (type == typeof(Object) && File.Exists(FullPath(path) + ".prefab"));
            string key = (prefab ? "prefab:" : "text:") + path;
            Object asset;
            if (_loaded.TryGetValue(key, out asset))
            {
                return asset;
            }

            if (prefab)
            {
                string file = FullPath(path) + ".prefab";
                asset = File.Exists(file) ? PrefabLoader.Build(Path.GetFileName(path), File.ReadAllText(file)) : null;
            }
            else if (type == typeof(AudioClip))
            {
                // Sounds are art: every sound is a blank placeholder clip.
                asset = new AudioClip { name = Path.GetFileName(path) };
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindTextFile(path);
                asset = file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }

            if (asset != null)
            {
                _loaded[key] = asset;
            }

            return asset;
        }

        internal static void ClearCache()
        {
            _loaded.Clear();
        }

        private static string FullPath(string path)
        {
            return Path.Combine(RootPath, path.Replace('\\', '/'));
        }

        private static string FindTextFile(string path)
        {
            string full = FullPath(path);
            string folder = Path.GetDirectoryName(full);
            if (Directory.Exists(folder) == false)
            {
                return null;
            }

            return Directory.GetFiles(folder, Path.GetFileName(full) + ".*")
                .FirstOrDefault(file => Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full) && file.EndsWith(".prefab") == false);
        }
    }
}
