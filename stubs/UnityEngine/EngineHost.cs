// Stand-in for the Unity player itself (Unity engine is not available here): the host's handle on the engine and the player loop (lifecycle messages, frames, destroys, parenting).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static string s_DataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        public static void RegisterScene(string name, Action builder) => SceneLoader.builders[name] = builder;
        public static void Step() => EngineCore.Step();
        public static void Run(float seconds) { double end = EngineCore.unscaledTime + seconds - 1e-6; while (EngineCore.unscaledTime < end) Step(); }
        public static event Action FrameUpdate;
        public static Action BeforeAwake;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string DataPath { get { return s_DataPath; } set { s_DataPath = value; PlayerPrefs.Reload(); } }
        public static bool EditMode;
        public static void Reset() => EngineCore.Reset();
        public static void SetMouseButton(int button, bool down) => Input.SetMouseButton(button, down);
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        public static Scene[] LoadedScenes => EngineCore.scenes.Concat(EngineCore.ddol.roots.Count > 0 ? new[] { EngineCore.ddol } : new SceneData[0]).Select(s => new Scene(s)).ToArray();
        public static void ApplicationPause(bool paused)
        {
            foreach (var b in EngineCore.behaviours.ToArray())
            {
                var m = EngineCore.FindMethod(b.GetType(), "OnApplicationPause", new[] { typeof(bool) });
                if (m != null && b.m_OnEnabled && !b.m_Destroyed) EngineCore.Invoke(b, m, new object[] { paused });
            }
        }

        internal static void RaiseFrameUpdate()
        {
            if (FrameUpdate == null) return;
            foreach (Action a in FrameUpdate.GetInvocationList())
                try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static class EngineCore
    {
        internal const int Fixed = 1, Update = 2, End = 3, Idle = 4;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData active, building, ddol;
        internal static int assetMode, frame, fixedCount, phase = Idle;
        internal static double time, unscaledTime, fixedTime, deltaTime = 1 / 60.0;
        internal static float timeScale = 1, fixedDeltaTime = 0.02f;
        internal static bool inFixed;
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();

        static EngineCore() => Init();

        internal static SceneData TargetScene => assetMode > 0 ? null : building ?? active;
        internal static bool IsLive(GameObject go) => go.m_Scene != null && go.m_Scene.loaded;

        static void Init()
        {
            behaviours.Clear(); scenes.Clear(); s_Destroys.Clear();
            ddol = new SceneData("DontDestroyOnLoad") { loaded = true };
            active = new SceneData("Untitled") { loaded = true };
            scenes.Add(active);
            building = null; assetMode = 0; frame = fixedCount = 0; phase = Idle;
            time = unscaledTime = fixedTime = 0; deltaTime = 1 / 60.0; timeScale = 1; inFixed = false;
        }

        internal static void Reset()
        {
            foreach (var s in scenes.ToArray()) SceneLoader.UnloadNow(s);
            foreach (var g in ddol.roots.ToArray()) DestroyNow(g);
            CoroutineRunner.all.Clear();
            SceneLoader.ops.Clear(); SceneLoader.requests.Clear();
            Resources.ClearCache();
            Input.Clear();
            AssetBundle.UnloadAllAssetBundles(false);
            Random.InitState(0);
            Init();
            PlayerPrefs.Reload();
        }

        internal static void Step()
        {
            // Each frame adds exactly 1/60 s of unscaled time and timeScale/60 of scaled time,
            // whatever the wall clock does, so a run takes the same steps every time; Unity
            // instead measures real frame time.
            frame++;
            unscaledTime += 1 / 60.0;
            deltaTime = timeScale / 60.0;
            time += deltaTime;
            Input.NextFrame();
            phase = Update;
            SceneLoader.Process();
            RunStarts();
            phase = Fixed; inFixed = true;
            // Fixed steps catch up to scaled time with no upper cap, unlike Unity, where
            // Time.maximumDeltaTime limits catch-up. For example, with timeScale 3 and
            // fixedDeltaTime 0.02, frame one reaches time 0.05 and runs 2 fixed steps (0.02,
            // 0.04), and frame two reaches 0.10 and runs 3 (0.06, 0.08, 0.10).
            while (fixedTime + fixedDeltaTime <= time + 1e-9)
            {
                fixedTime += fixedDeltaTime; fixedCount++;
                SendAll(Msg.FixedUpdate);
                CoroutineRunner.Resume(Fixed);
            }
            inFixed = false; phase = Update;
            RunStarts();
            SendAll(Msg.Update);
            CoroutineRunner.Resume(Update);
            EngineHost.RaiseFrameUpdate();
            SendAll(Msg.LateUpdate);
            phase = End;
            CoroutineRunner.Resume(End);
            for (int pass = 0; pass < 10; pass++)
            {
                var due = s_Destroys.Where(d => d.Value <= time + 1e-9).ToList();
                if (due.Count == 0) break;
                s_Destroys.RemoveAll(due.Contains);
                foreach (var d in due) DestroyNow(d.Key);
            }
            behaviours.RemoveAll(b => b.m_Destroyed);
            CoroutineRunner.all.RemoveAll(c => c.m_Done);
            phase = Idle;
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                int n = behaviours.Count;
                for (int i = 0; i < n; i++)
                {
                    var b = behaviours[i];
                    if (b.m_Started || !b.m_OnEnabled || b.m_Destroyed) continue;
                    b.m_Started = any = true;
                    if (Send(b, Msg.Start) is IEnumerator e) b.StartCoroutine(e);
                }
                if (!any) break;
            }
        }

        static void SendAll(Msg msg)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var b = behaviours[i];
                if (b.m_Started && b.m_OnEnabled && !b.m_Destroyed) Send(b, msg);
            }
        }

        // Lifecycle messages, found by reflection (any visibility, no parameters).
        internal enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy }
        class TypeMessages { public MethodInfo[] methods; public bool editMode; }
        static readonly Dictionary<Type, TypeMessages> s_Messages = new Dictionary<Type, TypeMessages>();

        internal static MethodInfo FindMethod(Type t, string name, Type[] args)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null) return m;
            }
            return null;
        }

        static object Send(MonoBehaviour b, Msg msg)
        {
            var type = b.GetType();
            if (!s_Messages.TryGetValue(type, out var tm))
                s_Messages[type] = tm = new TypeMessages
                {
                    methods = Enum.GetNames(typeof(Msg)).Select(n => FindMethod(type, n, Type.EmptyTypes)).ToArray(),
                    editMode = type.GetCustomAttributes(true).Any(a => a.GetType().Name == "ExecuteInEditMode" || a.GetType().Name == "ExecuteAlways")
                };
            var m = tm.methods[(int)msg];
            if (m == null || (EngineHost.EditMode && !tm.editMode)) return null;
            return Invoke(b, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.m_Awoken) { b.m_Awoken = true; EngineHost.BeforeAwake?.Invoke(); Send(b, Msg.Awake); }
            if (b.m_Enabled && !b.m_OnEnabled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) { b.m_OnEnabled = true; Send(b, Msg.OnEnable); }
        }

        internal static void Activate(GameObject go)
        {
            if (!IsLive(go) || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour b && !b.m_Destroyed && go.activeInHierarchy) Wake(b);
            foreach (var child in go.m_Transform.m_Children.Select(t => t.m_GameObject).ToArray()) Activate(child);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour b)
                {
                    CoroutineRunner.Stop(b, x => true);
                    if (b.m_OnEnabled) { b.m_OnEnabled = false; Send(b, Msg.OnDisable); }
                }
            foreach (var child in go.m_Transform.m_Children.Select(t => t.m_GameObject).ToArray())
                if (child.m_Active) Deactivate(child);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_Active == value) return;
            bool was = go.activeInHierarchy;
            go.m_Active = value;
            if (!IsLive(go) || was == go.activeInHierarchy) return;
            if (value) Activate(go); else Deactivate(go);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.m_Destroyed || !IsLive(b.m_GameObject) || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled) Wake(b);
            else if (b.m_OnEnabled) { b.m_OnEnabled = false; Send(b, Msg.OnDisable); }
        }

        internal static Component AddComponent(GameObject go, Type type, bool quiet)
        {
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform)) return ToRect(go);
            for (var t = type; t != null; t = t.BaseType)
                foreach (var a in t.GetCustomAttributesData().Where(a => a.AttributeType.Name == "RequireComponent"))
                    foreach (var arg in a.ConstructorArguments)
                        if (arg.Value is Type req && go.GetComponent(req) == null) AddComponent(go, req, quiet);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (quiet) return c;
            if (go.m_Scene == null || go.m_Scene.loaded) Serializer.FillDefaults(c);
            if (c is MonoBehaviour b && IsLive(go) && go.activeInHierarchy) Wake(b);
            return c;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour b) behaviours.Add(b);
        }

        internal static RectTransform ToRect(GameObject go)
        {
            if (go.m_Transform is RectTransform r) return r;
            var old = go.m_Transform;
            var rt = new RectTransform { m_GameObject = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent };
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[0] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (t.m_Parent == p) return;
            var go = t.m_GameObject;
            bool was = IsLive(go) && go.activeInHierarchy;
            Vector3 pos = t.position, scale = t.lossyScale;
            Quaternion rot = t.rotation;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else go.m_Scene?.roots.Remove(go);
            t.m_Parent = p;
            if (p != null) { p.m_Children.Add(t); SetScene(go, p.m_GameObject.m_Scene); }
            else go.m_Scene?.roots.Add(go);
            if (worldPositionStays)
            {
                t.position = pos; t.rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                t.m_LocalScale = new Vector3(Transform.Div(scale.x, ps.x), Transform.Div(scale.y, ps.y), Transform.Div(scale.z, ps.z));
            }
            bool now = IsLive(go) && go.activeInHierarchy;
            if (!was && now) Activate(go); else if (was && !now) Deactivate(go);
        }

        internal static void SetScene(GameObject go, SceneData s)
        {
            go.m_Scene = s;
            foreach (var ch in go.m_Transform.m_Children) SetScene(ch.m_GameObject, s);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go == null) return;
            go = go.m_Transform.root.m_GameObject;
            if (go.m_Scene == ddol) return;
            go.m_Scene?.roots.Remove(go);
            ddol.roots.Add(go);
            SetScene(go, ddol);
        }

        internal static void Collect(GameObject go, List<GameObject> into, bool includeInactive = true)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            into.Add(go);
            foreach (var ch in go.m_Transform.m_Children) Collect(ch.m_GameObject, into, includeInactive);
        }

        internal static List<GameObject> AllObjects()
        {
            var all = new List<GameObject>();
            foreach (var s in scenes.Concat(new[] { ddol }).ToArray())
                foreach (var r in s.roots.ToArray()) Collect(r, all);
            return all;
        }

        internal static void QueueDestroy(Object obj, float t) => s_Destroys.Add(new KeyValuePair<Object, double>(obj, time + t));

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            if (obj is Component c) { DestroyComponent(c); return; }
            if (!(obj is GameObject go)) { obj.m_Destroyed = true; return; }
            if (IsLive(go) && go.activeInHierarchy) Deactivate(go);
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all)
                foreach (var b in g.m_Components.OfType<MonoBehaviour>().ToArray())
                    if (b.m_Awoken && !b.m_Destroyed) Send(b, Msg.OnDestroy);
            foreach (var g in all)
            {
                g.m_Destroyed = true;
                foreach (var comp in g.m_Components)
                {
                    comp.m_Destroyed = true;
                    if (comp is MonoBehaviour b) CoroutineRunner.Stop(b, x => true);
                }
            }
            if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
            else go.m_Scene?.roots.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                CoroutineRunner.Stop(b, x => true);
                if (b.m_OnEnabled) { b.m_OnEnabled = false; Send(b, Msg.OnDisable); }
                if (b.m_Awoken) Send(b, Msg.OnDestroy);
            }
            c.m_Destroyed = true;
            c.m_GameObject?.m_Components.Remove(c);
        }
    }
}
