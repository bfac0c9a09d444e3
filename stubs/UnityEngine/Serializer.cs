// Stand-in for Unity's serialization (Unity engine is not available here): Instantiate's copy of a hierarchy and the blank objects that stand in for unwritten scene and prefab references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Copyable = new Dictionary<Type, FieldInfo[]>(), s_User = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsStandIn(Type t)
        {
            var ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("DG") || ns.StartsWith("Spine") || ns.StartsWith("E7");
        }
        static bool IsEngineBase(Type t) => t == null || t == typeof(object) || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t)
            && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System")
            && t.IsDefined(typeof(SerializableAttribute), false);
        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && IsSerializableType(t.GetElementType());
            if (IsList(t)) { var e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && IsSerializableType(e); }
            if (t.IsValueType) return IsStandIn(t) || t.IsDefined(typeof(SerializableAttribute), false);
            return IsSerializableClass(t);
        }
        static bool IsUserSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && IsSerializableType(f.FieldType)
            && (f.IsPublic || f.CustomAttributes.Any(a => a.AttributeType.Name == "SerializeField"));

        // Fields Instantiate copies: serialized fields of game types, every field (but [NonSerialized]) of stand-in types.
        static FieldInfo[] Copyable(Type type)
        {
            if (s_Copyable.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; !IsEngineBase(t); t = t.BaseType)
                list.AddRange(t.GetFields(Declared).Where(f => IsStandIn(t) ? !f.IsNotSerialized : IsUserSerialized(f)));
            return s_Copyable[type] = list.ToArray();
        }
        static FieldInfo[] UserFields(Type type)
        {
            if (s_User.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; !IsEngineBase(t); t = t.BaseType)
                if (!IsStandIn(t)) list.AddRange(t.GetFields(Declared).Where(IsUserSerialized));
            return s_User[type] = list.ToArray();
        }

        internal static object New(Type t) => t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null) return original.CloneAsset();
            var scene = parent != null ? parent.m_GameObject.m_Scene : EngineCore.TargetScene;
            var map = CloneTree(src, scene);
            var go = (GameObject)map[src];
            go.m_Name = src.m_Name + "(Clone)";
            var t = go.m_Transform;
            if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
            else scene?.roots.Add(go);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (worldStays) { t.position = src.m_Transform.position; t.rotation = src.m_Transform.rotation; }
            EngineCore.Activate(go);
            return map[original];
        }

        // Copies a hierarchy (not attached anywhere, no lifecycle); references into it point at the copies.
        internal static Dictionary<Object, Object> CloneTree(GameObject src, SceneData scene)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var comps = new List<Component>();
            GameObject Make(GameObject s, Transform parent)
            {
                var g = new GameObject(s.m_Name, scene) { m_Active = s.m_Active, m_Filled = s.m_Filled, tag = s.tag, layer = s.layer };
                if (s.m_Transform is RectTransform) EngineCore.ToRect(g);
                map[s] = g;
                map[s.m_Transform] = g.m_Transform;
                comps.Add(s.m_Transform);
                if (parent != null) { g.m_Transform.m_Parent = parent; parent.m_Children.Add(g.m_Transform); }
                foreach (var c in s.m_Components)
                {
                    if (c is Transform || c.m_Destroyed) continue;
                    var cc = (Component)New(c.GetType());
                    EngineCore.Attach(g, cc);
                    map[c] = cc;
                    comps.Add(c);
                }
                foreach (var ch in s.m_Transform.m_Children.ToArray()) Make(ch.m_GameObject, g.m_Transform);
                return g;
            }
            Make(src, null);
            foreach (var c in comps) CopyComponent(c, (Component)map[c], map);
            return map;
        }

        static void CopyComponent(Component s, Component d, Dictionary<Object, Object> map)
        {
            if (s is Transform st)
            {
                var dt = (Transform)d;
                dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
                if (st is RectTransform sr && dt is RectTransform dr)
                { dr.m_AnchorMin = sr.m_AnchorMin; dr.m_AnchorMax = sr.m_AnchorMax; dr.m_Pivot = sr.m_Pivot; dr.m_SizeDelta = sr.m_SizeDelta; }
                return;
            }
            if (s is Behaviour sb) ((Behaviour)d).m_Enabled = sb.m_Enabled;
            foreach (var f in Copyable(s.GetType())) f.SetValue(d, CopyValue(f.GetValue(s), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v is Delegate) return v is Delegate ? null : v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // Past depth 10, a reference value here is shared with the original instead of copied.
            // Unity's serializer stops at that depth and leaves the deeper values out.
            if (t.IsValueType || depth > 10) return v;
            if (v is Array a)
            {
                var e = t.GetElementType();
                var r = Array.CreateInstance(e, typeof(Delegate).IsAssignableFrom(e) ? 0 : a.Length);
                for (int i = 0; i < r.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IList l && t.IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(t);
                if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0])) foreach (var x in l) r.Add(CopyValue(x, map, depth + 1));
                return r;
            }
            if (v is IDictionary d)
            {
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry x in d) r[x.Key] = CopyValue(x.Value, map, depth + 1);
                return r;
            }
            if (!IsSerializableClass(t) && !IsStandIn(t)) return v;
            var copy = New(t);
            foreach (var f in Copyable(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }

        // Blank serialized fields after a scene builder or a prefab file, in place of the scene and prefab files that are not here.
        internal static void FillBlanks(List<GameObject> roots)
        {
            var scope = new List<GameObject>();
            foreach (var r in roots.ToArray()) EngineCore.Collect(r, scope);
            var work = new List<KeyValuePair<Component, int>>();
            foreach (var g in scope)
                if (!g.m_Filled) work.AddRange(g.m_Components.Where(c => !IsStandIn(c.GetType())).Select(c => new KeyValuePair<Component, int>(c, 0)));
            for (int i = 0; i < work.Count; i++) Fill(work[i].Key, work[i].Key, work[i].Value, scope, work, 0);
            foreach (var g in scope) g.m_Filled = true;
        }

        internal static void FillDefaults(Component c) { if (!IsStandIn(c.GetType())) Fill(c, c, 0, null, null, 0); }

        static void Fill(object target, Component owner, int depth, List<GameObject> scope, List<KeyValuePair<Component, int>> work, int nest)
        {
            foreach (var f in UserFields(target.GetType()))
            {
                var ft = f.FieldType;
                var v = f.GetValue(target);
                if (v != null)
                {
                    if (IsSerializableClass(ft) && !IsStandIn(ft) && nest < 8) Fill(v, owner, depth, scope, work, nest + 1);
                    continue;
                }
                if (scope != null && PrefabLoader.explicitNulls.Contains(new KeyValuePair<object, string>(target, f.Name))) continue;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (IsList(ft)) v = Activator.CreateInstance(ft);
                else if (typeof(Object).IsAssignableFrom(ft)) { if (scope != null) v = Blank(ft, f.Name, owner, depth, scope, work); }
                else if (IsSerializableClass(ft) && nest < 8)
                {
                    f.SetValue(target, v = New(ft));
                    if (!IsStandIn(ft)) Fill(v, owner, depth, scope, work, nest + 1);
                    continue;
                }
                if (v != null) f.SetValue(target, v);
            }
        }

        static object Blank(Type ft, string name, Component owner, int depth, List<GameObject> scope, List<KeyValuePair<Component, int>> work)
        {
            if (ft == typeof(GameObject)) return NewChild(owner, name, scope);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) return null;
                if (ft != typeof(Transform) && ft != typeof(RectTransform))
                {
                    var found = IsStandIn(ft) ? owner.m_GameObject.m_Components.FirstOrDefault(c => c.GetType() == ft) : FindExact(ft, owner, scope);
                    if (found != null) return found;
                }
                if (depth >= 3) return null;
                var g = NewChild(owner, name, scope);
                var comp = EngineCore.AddComponent(g, ft, true);
                work.AddRange(g.m_Components.Where(c => !IsStandIn(c.GetType())).Select(c => new KeyValuePair<Component, int>(c, depth + 1)));
                return comp;
            }
            // Other asset fields also get a fresh instance named after the field instead of
            // staying null. Abstract types, Object and TextAsset are the exceptions and stay null.
            if (ft.IsAbstract || ft == typeof(Object) || ft == typeof(TextAsset)) return null;
            var a = (Object)New(ft);
            a.m_Name = name;
            if (!IsStandIn(ft)) Fill(a, owner, depth + 1, scope, work, 1);
            return a;
        }

        static Component FindExact(Type ft, Component owner, List<GameObject> scope)
        {
            var own = new List<GameObject>();
            EngineCore.Collect(owner.m_GameObject, own);
            var root = new List<GameObject>();
            EngineCore.Collect(owner.m_GameObject.m_Transform.root.m_GameObject, root);
            foreach (var list in new[] { own, root, scope })
                foreach (var g in list)
                    foreach (var c in g.m_Components)
                        if (c.GetType() == ft && !ReferenceEquals(c, owner)) return c;
            return null;
        }

        static GameObject NewChild(Component owner, string name, List<GameObject> scope)
        {
            var g = new GameObject(name, owner.m_GameObject.m_Scene);
            g.m_Transform.m_Parent = owner.m_GameObject.m_Transform;
            owner.m_GameObject.m_Transform.m_Children.Add(g.m_Transform);
            scope.Add(g);
            return g;
        }
    }
}
