// Stand-in for UnityEngine's GameObject (Unity engine is not available here): active state, tag, layer, components, Find by name and tag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true, m_Filled;
        internal SceneData m_Scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, EngineCore.TargetScene) { m_Scene?.roots.Add(this); }
        public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, SceneData scene)
        {
            m_Name = name;
            m_Scene = scene;
            m_Transform = new Transform { m_GameObject = this };
            m_Components.Add(m_Transform);
        }

        public Transform transform => m_Transform;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
        /// <summary>
        /// Any string is accepted, whereas Unity reports an error for a tag that is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored, whereas Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Scene scene => new Scene(m_Scene);
        public void SetActive(bool value) => EngineCore.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => EngineCore.AddComponent(this, componentType, false);

        public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var all = new List<GameObject>();
            EngineCore.Collect(this, all, includeInactive);
            return all.SelectMany(g => g.m_Components.OfType<T>()).ToArray();
        }
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy)
                    foreach (var c in t.m_GameObject.m_Components) if (c is T found) return found;
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (!name.Contains("/")) return EngineCore.AllObjects().FirstOrDefault(g => g.m_Name == name && g.activeInHierarchy);
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var g in EngineCore.AllObjects())
                if (g.m_Transform.m_Parent == null && g.m_Name == parts[0])
                {
                    var t = parts.Length > 1 ? g.m_Transform.Find(parts[1]) : g.m_Transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineCore.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
