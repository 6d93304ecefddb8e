// Stands in for the Unity engine: Resources.Load finds prefabs the host registered (Engine.Prefab),
// text assets in the output folder's Resources/<path>.csv, .txt or .json, and sprites and textures
// where a placeholder Resources/<path>.png exists. Loading a path again gives the same object.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        /// <summary>
        /// Files are read from a Resources folder next to the running assembly, not from the
        /// Resources folders under a Unity project's Assets, which Unity packs into the build.
        /// </summary>
        static readonly string _root = Path.Combine(System.AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            if (registered.TryGetValue(path, out Object asset))
                return asset as T;
            string key = typeof(T).Name + ":" + path;
            if (_loaded.TryGetValue(key, out Object loaded))
                return loaded as T;
            Object found = null;
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in new[] { ".csv", ".txt", ".json" })
                {
                    string file = Path.Combine(_root, path + extension);
                    if (File.Exists(file))
                    {
                        found = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                        break;
                    }
                }
            }
            else if (File.Exists(Path.Combine(_root, path + ".png")))
            {
                if (typeof(T) == typeof(Sprite))
                    found = new Sprite { name = Path.GetFileName(path) };
                else if (typeof(T).IsAssignableFrom(typeof(Texture2D)))
                    found = new Texture2D { name = Path.GetFileName(path) };
            }
            if (found != null)
                _loaded[key] = found;
            return found as T;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public sealed class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
    }
}
