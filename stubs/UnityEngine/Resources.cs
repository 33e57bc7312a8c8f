// Stand-in for the Unity engine (UnityEngine): Resources (text assets read from Resources/ next to the program,
// any other asset a blank placeholder), assets and asynchronous loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public string text => Encoding.UTF8.GetString(data);
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset => loaded;
    }

    public sealed class AssetBundle : Object
    {
        public Object LoadAsset(string name)
        {
            // Always gives null, unlike Unity, which returns the named asset from the bundle.
            return null;
        }

        public Object LoadAsset(string name, Type type)
        {
            return null;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] textExt = { ".xml", ".txt", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };

        internal static void ClearCache()
        {
            lock (cache)
                cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, null);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The asset is loaded at once, on the calling thread, so it is already set when the
            // request is returned. Unity loads it in the background instead.
            return new ResourceRequest { loaded = Load(path, typeof(T)) };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here; the cache keeps every asset. Unity frees assets that
            // nothing references.
            return new AsyncOperation();
        }

        // Without a type (Load(path)) the asset kind follows the file found, else the project's folders:
        // Prefabs/ hold GameObjects, sound/ AudioClips, the rest (mjTexture/, Head/) textures.
        public static Object Load(string path, Type type)
        {
            lock (cache)
            {
                string key = path + "|" + type;
                if (cache.TryGetValue(key, out Object o) && o != null)
                    return o;
                o = Make(path, type);
                cache[key] = o;
                return o;
            }
        }

        static Object Make(string path, Type type)
        {
            string file = FindFile(path);
            if (type == null)
            {
                if (file != null && textExt.Contains(Path.GetExtension(file).ToLowerInvariant()))
                    type = typeof(TextAsset);
                else if (path.StartsWith("Prefabs/", StringComparison.OrdinalIgnoreCase))
                    type = typeof(GameObject);
                else if (path.StartsWith("sound/", StringComparison.OrdinalIgnoreCase))
                    type = typeof(AudioClip);
                else if (path.StartsWith("mjTexture/", StringComparison.OrdinalIgnoreCase) || path.StartsWith("Head/", StringComparison.OrdinalIgnoreCase))
                    type = typeof(Texture2D);
                else
                    return null;
            }
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset))
                return file == null ? null : new TextAsset(name, File.ReadAllBytes(file));
            if (type == typeof(GameObject))
                return EngineHost.CreateTemplate(name);
            if (type == typeof(Texture) || type == typeof(Object))
                type = typeof(Texture2D);
            // A component type gives null here, unlike Unity, where Load of a component type
            // returns that component from the prefab at the path.
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
                return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // Resources/<path>.* next to the program, matched without regard to case.
        static string FindFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string part in Path.GetDirectoryName(path).Split('/', '\\'))
            {
                if (part.Length == 0)
                    continue;
                if (!Directory.Exists(dir))
                    return null;
                string next = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (next == null)
                    return null;
                dir = next;
            }
            if (!Directory.Exists(dir))
                return null;
            string stem = Path.GetFileName(path);
            return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }
    }
}
