// Stand-in for the UnityEngine engine (Resources and AssetBundle loading from folders on disk); not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // Assets are files under Application.dataPath/Resources/. What a file holds (pictures, sounds)
    // is not read here: each file gives one blank object of the asked type, named after the file.
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Application.dataPath, "Resources", path ?? "");
            var found = new List<T>();
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    T asset = BlankAsset(file, typeof(T)) as T;
                    if (asset != null) found.Add(asset);
                }
            }
            return found.ToArray();
        }

        // The same file gives the same object each time, as loaded assets do.
        internal static Object BlankAsset(string file, Type type)
        {
            string key = type.FullName + "|" + Path.GetFullPath(file);
            Object asset;
            if (cache.TryGetValue(key, out asset) && asset != null) return asset;
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
            try { asset = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return null; }
            asset.name = Path.GetFileNameWithoutExtension(file);
            cache[key] = asset;
            return asset;
        }

        internal static void Clear()
        {
            cache.Clear();
            AssetBundle.UnloadAll();
        }
    }

    // An asset bundle is a folder on disk; its assets are the files in it.
    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();

        string folder;
        readonly List<Object> loadedAssets = new List<Object>();

        // Null when there is no such folder, or when the bundle is already loaded (as the engine does).
        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            if (!Directory.Exists(full)) return null;
            if (loaded.ContainsKey(full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle { folder = full };
            bundle.name = Path.GetFileName(full);
            loaded[full] = bundle;
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.Complete();
            return request;
        }

        // The files' paths inside the folder, lower case with '/'.
        public string[] GetAllAssetNames()
        {
            var names = new List<string>();
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                names.Add(Path.GetRelativePath(folder, file).Replace('\\', '/').ToLowerInvariant());
            }
            names.Sort(StringComparer.Ordinal);
            return names.ToArray();
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            var request = new AssetBundleRequest { asset = LoadAsset(name) };
            request.Complete();
            return request;
        }

        // A blank object named after the file, or null when the bundle has no such asset.
        Object LoadAsset(string name)
        {
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(folder, file).Replace('\\', '/');
                if (string.Equals(rel, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                {
                    Object asset = Resources.BlankAsset(file, typeof(Object));
                    if (!loadedAssets.Contains(asset)) loadedAssets.Add(asset);
                    return asset;
                }
            }
            return null;
        }

        // With unloadAllLoadedObjects the assets loaded from it are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in loadedAssets) DestroyNow(asset);
            }
            loadedAssets.Clear();
            loaded.Remove(folder);
            destroyed = true;
        }

        internal static void UnloadAll()
        {
            foreach (AssetBundle b in new List<AssetBundle>(loaded.Values)) b.Unload(true);
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
