// Stand-in for UnityEngine.Networking's UnityWebRequest and UnityEngine's AssetBundle (Unity engine is not available here): real HTTP through HttpClient; a bundle file is one JSON object mapping asset names to prefab JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    // The request runs on a background task; its outcome shows on the first frame after it finished.
    public class UnityWebRequest
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        public string url;
        public DownloadHandler downloadHandler;
        public string error { get; private set; }

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation m_Op;
        volatile float m_Progress;
        volatile bool m_Finished;
        string m_Error;
        byte[] m_Data;

        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() }; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Op = new UnityWebRequestAsyncOperation();
            Task.Run(Download);
            EngineHost.FrameUpdate += Poll;
            return m_Op;
        }

        async Task Download()
        {
            try
            {
                using (var response = await s_Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                using (var stream = await response.Content.ReadAsStreamAsync(m_Cancel.Token))
                {
                    long code = (long)response.StatusCode;
                    long total = response.Content.Headers.ContentLength ?? 0;
                    var memory = new MemoryStream();
                    var buffer = new byte[65536];
                    int n;
                    while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0)
                    {
                        memory.Write(buffer, 0, n);
                        if (total > 0) m_Progress = (float)memory.Length / total;
                    }
                    m_Data = memory.ToArray();
                    if (code >= 400) m_Error = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) { m_Error = "Request aborted"; }
            catch (Exception e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
            m_Finished = true;
        }

        void Poll()
        {
            m_Op.m_Progress = m_Progress;
            if (!m_Finished) return;
            EngineHost.FrameUpdate -= Poll;
            error = m_Error;
            if (downloadHandler != null) downloadHandler.m_Data = m_Data;
            m_Op.Finish();
        }

        public void Abort() { m_Cancel.Cancel(); }
    }
}

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly Dictionary<string, string> m_Json = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, GameObject> m_Assets = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Loading the same file twice yields a second bundle here, while Unity refuses a bundle
        /// whose contents are already loaded, logs an error and returns null.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                    foreach (var p in doc.RootElement.EnumerateObject()) bundle.m_Json[p.Name] = p.Value.GetRawText();
                bundle.name = Path.GetFileName(path);
                s_Loaded.Add(bundle);
                return bundle;
            }
            catch (Exception)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
        }

        public static AssetBundle[] GetAllLoadedAssetBundles() { return s_Loaded.ToArray(); }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in s_Loaded.ToArray()) b.Unload(unloadAllObjects); }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            GameObject go;
            if (!m_Assets.TryGetValue(name, out go) || go == null)
            {
                string json;
                if (!m_Json.TryGetValue(name, out json)) return null;
                go = m_Assets[name] = Resources.LoadPrefabJson(json, name);
            }
            if (go == null) return null;
            if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            // Only GameObjects and their components come out of a bundle here; any other asset
            // type gives null, unlike Unity, which also returns textures, clips and other assets.
            return type.IsAssignableFrom(typeof(GameObject)) ? go : null;
        }

        /// <summary>
        /// The bundle object is not destroyed here, so it stays non-null and can still load assets
        /// from its kept JSON, unlike Unity, where an unloaded bundle is destroyed.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(this);
            if (unloadAllLoadedObjects) foreach (var go in m_Assets.Values) if (go != null) DestroyImmediate(go, true);
            m_Assets.Clear();
        }
    }
}
