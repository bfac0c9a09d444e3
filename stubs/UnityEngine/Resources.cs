// Stand-in for UnityEngine's Resources and TextAsset (Unity engine is not available here): prefabs are JSON files, texts and .wav clips are files, other art is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string m_Text = "";
        public TextAsset() { }
        /// <summary>
        /// Internal here, while Unity's TextAsset(string) constructor is public; the public
        /// parameterless one leaves text empty.
        /// </summary>
        internal TextAsset(string text) { m_Text = text; }
        public string text => m_Text;
        public override string ToString() => m_Text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal string m_Path;
        internal Type m_Type;
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static void ClearCache() { s_Cache.Clear(); PrefabLoader.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        internal static GameObject LoadPrefabJson(string json, string name) => PrefabLoader.FromJson(json, name);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_Path = path, m_Type = type };
            SceneLoader.requests.Add(r);
            return r;
        }
        public static void UnloadAsset(Object assetToUnload)
        {
            // A GameObject or component passed in is ignored without error, whereas Unity rejects
            // UnloadAsset on GameObjects and components with an error.
            foreach (var k in s_Cache.Where(p => ReferenceEquals(p.Value, assetToUnload) && !(p.Value is GameObject)).Select(p => p.Key).ToList()) s_Cache.Remove(k);
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                var go = PrefabLoader.Load(path);
                if (go != null) return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
                if (type != typeof(Object)) return null;
            }
            string key = path.ToLowerInvariant() + "|" + type.FullName;
            if (s_Cache.TryGetValue(key, out var cached)) return cached;
            Object asset = null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                // Text assets resolve only from .txt or .json files, plus any single extension
                // when the type asked for is exactly TextAsset; Unity also imports .bytes, .csv,
                // .xml and similar files as TextAsset whatever type is asked.
                var file = FindFile(path, ".txt") ?? FindFile(path, ".json") ?? (type == typeof(TextAsset) ? FindFile(path, null) : null);
                if (file != null) asset = new TextAsset(File.ReadAllText(file));
            }
            // Audio clips load only from .wav files, while Unity also imports formats such as .mp3
            // and .ogg.
            string wav = asset == null && type.IsAssignableFrom(typeof(AudioClip)) ? FindFile(path, ".wav") : null;
            if (wav != null) asset = AudioClip.LoadWav(wav);
            // When no file matches, a concrete type asked for gets a new blank instance, cached
            // and named after the path, so Load returns non-null for missing art; Unity returns
            // null when nothing exists at the path.
            if (asset == null && type != typeof(Object) && type != typeof(TextAsset) && !type.IsAbstract) asset = (Object)Activator.CreateInstance(type, true);
            if (asset == null) return null;
            asset.m_Name = Path.GetFileName(path);
            return s_Cache[key] = asset;
        }

        // Finds "<path><ext>" under ResourcesPath, ignoring case like Unity; ext null = any single extension.
        internal static string FindFile(string path, string ext)
        {
            var parts = path.Replace('\\', '/').Split('/');
            string dir = EngineHost.ResourcesPath;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            string last = parts[parts.Length - 1];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault(f =>
            {
                var n = Path.GetFileName(f);
                if (ext != null) return string.Equals(n, last + ext, StringComparison.OrdinalIgnoreCase);
                return n.Length > last.Length + 1 && n.StartsWith(last + ".", StringComparison.OrdinalIgnoreCase) && n.IndexOf('.', last.Length + 1) < 0;
            });
        }
    }

    // Builds prefab assets from JSON: { "name", "active", "tag", "layer", "components": { "Type": { field: value } }, "children": [ ... ] }.
    internal static class PrefabLoader
    {
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        internal static readonly HashSet<KeyValuePair<object, string>> explicitNulls = new HashSet<KeyValuePair<object, string>>();

        class Pending { public object target; public JsonElement fields; public GameObject root; }

        internal static void Clear() { s_Prefabs.Clear(); explicitNulls.Clear(); }

        internal static GameObject Load(string path)
        {
            string key = path.ToLowerInvariant();
            if (s_Prefabs.TryGetValue(key, out var cached) && cached != null) return cached;
            var file = Resources.FindFile(path, ".json");
            if (file == null) return null;
            return s_Prefabs[key] = FromJson(File.ReadAllText(file), path);
        }

        internal static GameObject FromJson(string json, string path)
        {
            EngineCore.assetMode++;
            try
            {
                using (var doc = JsonDocument.Parse(json))
                {
                    var pending = new List<Pending>();
                    var root = Build(doc.RootElement, null, null, Path.GetFileName(path), pending);
                    foreach (var p in pending)
                        foreach (var f in p.fields.EnumerateObject())
                            try { SetMember(p.target, f.Name, f.Value, p.root); }
                            catch (Exception ex) { Debug.LogError("Prefab '" + path + "' field '" + f.Name + "': " + ex.Message); }
                    Serializer.FillBlanks(new List<GameObject> { root });
                    explicitNulls.Clear();
                    return root;
                }
            }
            finally { EngineCore.assetMode--; }
        }

        static GameObject Build(JsonElement e, Transform parent, GameObject fileRoot, string defaultName, List<Pending> pending)
        {
            GameObject go = null;
            if (e.TryGetProperty("prefab", out var pf))
            {
                var src = Load(pf.GetString());
                if (src == null) Debug.LogError("Prefab '" + pf.GetString() + "' not found in Resources");
                else { go = (GameObject)Serializer.CloneTree(src, null)[src]; }
            }
            if (go == null) go = new GameObject(defaultName, (SceneData)null);
            if (parent != null) { go.m_Transform.m_Parent = parent; parent.m_Children.Add(go.m_Transform); }
            if (fileRoot == null) fileRoot = go;
            if (e.TryGetProperty("name", out var v)) go.m_Name = v.GetString();
            if (e.TryGetProperty("active", out v)) go.m_Active = v.GetBoolean();
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (e.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateObject())
                {
                    var type = FindType(c.Name);
                    if (type == null) { Debug.LogError("Prefab component type '" + c.Name + "' not found"); continue; }
                    object target = type == typeof(RectTransform) ? EngineCore.ToRect(go)
                        : (object)go.m_Components.FirstOrDefault(x => x.GetType() == type) ?? EngineCore.AddComponent(go, type, true);
                    pending.Add(new Pending { target = target, fields = c.Value, root = fileRoot });
                }
            if (e.TryGetProperty("children", out var children))
                foreach (var ch in children.EnumerateArray()) Build(ch, go.m_Transform, fileRoot, "GameObject", pending);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out var t)) return t;
            var types = typeof(Object).Assembly.GetTypes();
            t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)) ?? types.FirstOrDefault(x => x.Name == name);
            return s_Types[name] = t;
        }

        internal static void SetMember(object target, string name, JsonElement value, GameObject root)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, all);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, f.GetValue(target), root));
                    if (value.ValueKind == JsonValueKind.Null) explicitNulls.Add(new KeyValuePair<object, string>(target, name));
                    return;
                }
                var p = t.GetProperty(name, all);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, p.CanRead ? p.GetValue(target) : null, root)); return; }
            }
            Debug.LogWarning("Prefab field '" + name + "' not found on " + target.GetType().Name);
        }

        static object Convert(JsonElement v, Type t, object existing, GameObject root)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Null: return null;
                case JsonValueKind.True: case JsonValueKind.False: return v.GetBoolean();
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
                    if (t == typeof(float)) return (float)v.GetDouble();
                    if (t == typeof(double) || t == typeof(object)) return v.GetDouble();
                    return System.Convert.ChangeType(v.TryGetInt64(out var l) ? (object)l : v.GetDouble(), t, CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    var s = v.GetString();
                    if (t.IsEnum) return Enum.Parse(t, s, true);
                    return t == typeof(string) || t == typeof(object) ? s : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
                case JsonValueKind.Array:
                    var items = v.EnumerateArray().ToList();
                    if (t.IsArray)
                    {
                        var arr = Array.CreateInstance(t.GetElementType(), items.Count);
                        for (int i = 0; i < items.Count; i++) arr.SetValue(Convert(items[i], t.GetElementType(), null, root), i);
                        return arr;
                    }
                    if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
                    {
                        var list = (IList)Activator.CreateInstance(t);
                        foreach (var item in items) list.Add(Convert(item, t.GetGenericArguments()[0], null, root));
                        return list;
                    }
                    var floats = items.Select(i => (object)(float)i.GetDouble()).ToArray();
                    var ctor = t.GetConstructor(floats.Select(x => typeof(float)).ToArray());
                    if (ctor != null) return ctor.Invoke(floats);
                    var box = Activator.CreateInstance(t);
                    var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                    for (int i = 0; i < floats.Length && i < fields.Length; i++) fields[i].SetValue(box, floats[i]);
                    return box;
                default:
                    if (v.TryGetProperty("ref", out var r))
                    {
                        var path = r.GetString();
                        var target = path == "" ? root.m_Transform : root.m_Transform.Find(path);
                        if (target == null) { Debug.LogWarning("Prefab ref '" + path + "' not found"); return null; }
                        return t == typeof(GameObject) ? (object)target.m_GameObject : target.m_GameObject.GetComponent(t);
                    }
                    if (v.TryGetProperty("resource", out var res)) return Resources.Load(res.GetString(), t);
                    var obj = existing ?? (t.IsValueType ? Activator.CreateInstance(t) : Serializer.New(t));
                    foreach (var f in v.EnumerateObject()) SetMember(obj, f.Name, f.Value, root);
                    return obj;
            }
        }
    }
}
