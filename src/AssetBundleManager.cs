/*
 * Caches asset bundles by the hash code of their file path and hands them out either directly or
 * through a callback after an asynchronous load. Awake registers the instance in
 * GameUtil.AssetBundleManager. The asynchronous load stores the bundle, loads each asset in it one
 * by one, then calls back. A list of paths is processed one path at a time. Unloading frees the
 * bundle and removes its entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour
{
    Dictionary<int, AssetBundle> _loadedAssetBundles = new Dictionary<int, AssetBundle>();

    private void Awake()
    {
        GameUtil.AssetBundleManager = this;
    }

    public AssetBundle LoadAssetBundle(string path)
    {
        int hash = path.GetHashCode();
        
        AssetBundle bundle = null;
        if (_loadedAssetBundles.ContainsKey(hash))
        {
            bundle = _loadedAssetBundles[hash];
        }
        else
        {
            // A failed load returns null and is not cached, so a later call tries the file again.
            bundle = AssetBundle.LoadFromFile(path);
            if (bundle != null)
            {
                _loadedAssetBundles.Add(path.GetHashCode(), bundle);
            }
        }
        return bundle;
    }

    public void LoadAssetBundleAsync(string path, System.Action<AssetBundle> callback)
    {
        int hash = path.GetHashCode();

        if (_loadedAssetBundles.ContainsKey(hash))
        {
            callback(_loadedAssetBundles[hash]);
        }
        else
        {
            // Two async calls for the same path before the first finishes both start a load, and
            // the later one to finish uses the bundle already cached.
            StartCoroutine(LoadAsync(path, callback));
        }
    }

    public void LoadAssetBundlesAsync(List<string> paths, System.Action<AssetBundle> callback)
    {
        StartCoroutine(LoadMultipleAsync(paths, callback));
    }

    IEnumerator LoadAsync(string path, System.Action<AssetBundle> callback)
    {
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
        yield return request;

        AssetBundle bundle = request.assetBundle;
        int key = path.GetHashCode();
        // Another load for the same path may have finished while this one was awaited. The new
        // duplicate bundle is unloaded with Unload(false), which keeps its objects, and the cached
        // bundle is passed on instead.
        if (_loadedAssetBundles.ContainsKey(key))
        {
            if (bundle != null && bundle != _loadedAssetBundles[key])
            {
                bundle.Unload(false);
            }
            callback(_loadedAssetBundles[key]);
            yield break;
        }
        // When the file fails to load, nothing is stored and the callback is not called.
        if (bundle != null)
        {
            _loadedAssetBundles.Add(key, bundle);

            // Load assets from bundle.
            var assetNames = bundle.GetAllAssetNames();

            foreach (var assetName in assetNames)
            {
                // The callback runs only after every asset in the bundle has been requested and
                // awaited in turn.
                yield return bundle.LoadAssetAsync(assetName);
            }

            callback(bundle);
        }
    }

    IEnumerator LoadMultipleAsync(List<string> paths, System.Action<AssetBundle> callback)
    {
        foreach (string path in paths)
        {
            int key = path.GetHashCode();
            if (_loadedAssetBundles.ContainsKey(key))
            {
                callback(_loadedAssetBundles[key]);
                continue;
            }
            // Each uncached load is awaited before the next path starts, so callbacks arrive in
            // list order.
            yield return StartCoroutine(LoadAsync(path, callback));
        }
    }

    public void UnloadAssetBundle(string path)
    {
        int hash = path.GetHashCode();
        if (_loadedAssetBundles.ContainsKey(hash))
        {
            AssetBundle bundle = _loadedAssetBundles[hash];
            if (bundle != null)
            {
                // Unload(true) also destroys objects already loaded from the bundle.
                bundle.Unload(true);
                _loadedAssetBundles.Remove(hash);
            }
        }
    }
}
