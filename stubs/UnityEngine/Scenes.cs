// Stand-in for UnityEngine.SceneManagement and AsyncOperation (Unity engine is not available here): scenes are built by the builders the host registers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float m_Progress;
        internal bool m_Done;
        Action<AsyncOperation> m_Completed;

        public float progress => m_Progress;
        public bool isDone => m_Done;
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_Done) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        internal void Finish()
        {
            m_Progress = 1;
            m_Done = true;
            var c = m_Completed;
            m_Completed = null;
            try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool loaded;
        internal SceneData(string name) { this.name = name; }
    }

    internal sealed class SceneOp : AsyncOperation
    {
        internal string name;
        internal LoadSceneMode mode;
        internal bool sync;
        internal SceneData unload;
        internal int frames;
    }

    internal static class SceneLoader
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<SceneOp> ops = new List<SceneOp>();
        internal static readonly List<ResourceRequest> requests = new List<ResourceRequest>();

        internal static bool Check(string name)
        {
            if (builders.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        internal static void Process()
        {
            bool blocked = false;
            foreach (var op in ops.ToArray())
            {
                if (op.unload != null) UnloadNow(op.unload);
                else if (op.sync) LoadNow(op.name, op.mode);
                else if (blocked) continue;
                else
                {
                    // Async progress here rises by a fixed 0.3 per Process pass and stops at 0.9,
                    // so an async load finishes on the third pass at the earliest. In Unity,
                    // progress follows the real loading work.
                    op.m_Progress = Math.Min(0.9f, ++op.frames * 0.3f);
                    if (op.m_Progress < 0.9f || !op.allowSceneActivation) { blocked = true; continue; }
                    LoadNow(op.name, op.mode);
                }
                ops.Remove(op);
                op.Finish();
            }
            foreach (var r in requests.ToArray())
            {
                requests.Remove(r);
                // A resource request here finishes on the next Process pass through a synchronous
                // Resources.Load, while Unity loads it in the background.
                r.m_Asset = Resources.Load(r.m_Path, r.m_Type);
                r.Finish();
            }
        }

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            var s = new SceneData(name);
            if (mode == LoadSceneMode.Single)
            {
                EngineCore.active = s;
                foreach (var old in EngineCore.scenes.ToArray()) UnloadNow(old);
            }
            EngineCore.scenes.Add(s);
            var prev = EngineCore.building;
            EngineCore.building = s;
            try { builders[name](); } catch (Exception e) { Debug.LogException(e); }
            EngineCore.building = prev;
            Serializer.FillBlanks(s.roots);
            s.loaded = true;
            foreach (var r in s.roots.ToArray()) EngineCore.Activate(r);
        }

        internal static void UnloadNow(SceneData s)
        {
            EngineCore.scenes.Remove(s);
            if (EngineCore.active == s) EngineCore.active = EngineCore.scenes.FirstOrDefault();
            foreach (var r in s.roots.ToArray()) EngineCore.DestroyNow(r);
            s.loaded = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        public string name => m_Data?.name;
        /// <summary>
        /// An invalid scene gives an empty array in this stub, unlike Unity, which throws an
        /// ArgumentException.
        /// </summary>
        public GameObject[] GetRootGameObjects() => m_Data?.roots.ToArray() ?? new GameObject[0];
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(EngineCore.active);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (SceneLoader.Check(sceneName)) SceneLoader.ops.Add(new SceneOp { name = sceneName, mode = mode, sync = true });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!SceneLoader.Check(sceneName)) return null;
            var op = new SceneOp { name = sceneName, mode = mode };
            SceneLoader.ops.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(new Scene(EngineCore.scenes.FirstOrDefault(s => s.name == sceneName)));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var s = scene.m_Data;
            if (s == null || !s.loaded || !EngineCore.scenes.Contains(s)) { Debug.LogError("Scene to unload is invalid"); return null; }
            if (EngineCore.scenes.Count(x => x.loaded && !SceneLoader.ops.Any(o => o.unload == x)) <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + s.name + " is not supported. Please use SceneManager.LoadScene() to switch to another scene.");
                return null;
            }
            var op = new SceneOp { unload = s };
            SceneLoader.ops.Add(op);
            return op;
        }
    }
}
