// Stand-in for UnityEngine's Object, Component, Behaviour and MonoBehaviour (Unity engine is not available here): identity, destroyed objects equal null, Destroy, Instantiate, Find, coroutines.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        internal string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c ? c.m_GameObject?.m_Name : m_Name; }
            set { if (this is Component c) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        public override int GetHashCode() => m_Id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object x, Object y) { bool a = IsNull(x), b = IsNull(y); return a || b ? a && b : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        internal Object CloneAsset() { var o = (Object)MemberwiseClone(); o.m_Id = ++s_NextId; o.m_Name = m_Name + "(Clone)"; return o; }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineCore.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) => EngineCore.DestroyNow(obj);
        /// <summary>
        /// The allowDestroyingAssets flag is ignored, so assets are destroyed either way; Unity
        /// refuses to destroy an asset unless it is true and logs an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineCore.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => EngineCore.DontDestroyOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Serializer.Instantiate(original, null, true, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Serializer.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Serializer.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Serializer.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Serializer.Instantiate(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => Serializer.Instantiate(original, null, true, null, null);
        public static Object Instantiate(Object original, Transform parent) => Serializer.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Serializer.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Serializer.Instantiate(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Serializer.Instantiate(original, parent, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineCore.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => type.IsInstanceOfType(g) ? new Object[] { g } : g.m_Components.Where(type.IsInstanceOfType).ToArray()).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour b) EngineCore.EnabledChanged(b); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnabled, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineRunner.Start(this, routine);
        public void StopCoroutine(IEnumerator routine) => CoroutineRunner.Stop(this, c => c.m_Routine == routine);
        public void StopCoroutine(Coroutine routine) => CoroutineRunner.Stop(this, c => c == routine);
        public void StopAllCoroutines() => CoroutineRunner.Stop(this, c => true);
    }
}
