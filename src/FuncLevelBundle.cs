using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Song bundles saved under persistentDataPath by LevelBundleDownloadController.
/// </summary>
public static class FuncLevelBundle
{
    /// <summary>
    /// Loads the chart assetName from the saved bundle; onDone gets a null track when the file or
    /// the chart is missing. The bundle is unloaded again, keeping the loaded chart, so the same
    /// file can be loaded on the next play.
    /// </summary>
    public static void loadTrackBundle(string assetName, string bundleFile, Action<float> onLoading, Action<TrackController, AssetBundle> onDone)
    {
        onLoading(0);
        TrackController track = null;
        AssetBundle bundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/" + bundleFile);
        if (bundle != null)
        {
            GameObject prefab = bundle.LoadAsset<GameObject>(assetName);
            if (prefab != null)
                track = prefab.GetComponent<TrackController>();
            bundle.Unload(false);
        }
        onLoading(1);
        onDone(track, bundle);
    }

    public static bool isExist(string bundleFile)
    {
        return File.Exists(Application.persistentDataPath + "/" + bundleFile);
    }
}
