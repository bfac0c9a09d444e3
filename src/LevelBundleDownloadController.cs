using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Downloads one song bundle from the first cloud folder that serves it and saves it under
/// persistentDataPath, reporting through its events, then destroys itself; onDestroy comes last.
/// </summary>
public class LevelBundleDownloadController : MonoBehaviour
{
    public Action<UnityWebRequestAsyncOperation> onDownloading;
    public Action<UnityWebRequest> onFinishDownload;
    /// <summary>
    /// Size in MB, the unit of CachePref; 0 and the error message when nothing was saved.
    /// </summary>
    public Action<float, string> onSaved;
    public Action onTimeOut;
    public Action onDestroy;

    /// <summary>
    /// Seconds of wall-clock time for the whole download.
    /// </summary>
    const float TimeOut = 30f;

    private DanceTree.Song song;

    public static LevelBundleDownloadController DownloadSong(DanceTree.Song song)
    {
        LevelBundleDownloadController download = new GameObject("Download " + song.AssetID).AddComponent<LevelBundleDownloadController>();
        download.song = song;
        return download;
    }

    // Starts on the next frame, once the caller has added its listeners.
    void Start()
    {
        StartCoroutine(Download());
    }

    IEnumerator Download()
    {
        string file = DanceTree.AssetBundlePrefix + song.AssetID;
        string error = "";
        DateTime startTime = DateTime.Now;
        foreach (string folder in SongList.danceTree.CloudFile)
        {
            UnityWebRequest request = UnityWebRequest.Get(folder + file);
            UnityWebRequestAsyncOperation operation = request.SendWebRequest();
            while (!operation.isDone)
            {
                if ((DateTime.Now - startTime).TotalSeconds > TimeOut)
                {
                    request.Abort();
                    if (onTimeOut != null)
                        onTimeOut();
                    yield break;
                }
                if (onDownloading != null)
                    onDownloading(operation);
                yield return null;
            }

            if (onFinishDownload != null)
                onFinishDownload(request);
            if (string.IsNullOrEmpty(request.error))
            {
                byte[] data = request.downloadHandler.data;
                File.WriteAllBytes(Application.persistentDataPath + "/" + file, data);
                if (onSaved != null)
                    onSaved(data.Length / 1048576f, "");
                Destroy(gameObject);
                yield break;
            }
            error = request.error;
        }

        if (onSaved != null)
            onSaved(0, error);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (onDestroy != null)
            onDestroy();
    }
}
