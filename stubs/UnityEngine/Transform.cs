// Stand-in for UnityEngine's Transform and RectTransform (Unity engine is not available here): hierarchy, siblings, local and world values composed through parents, simple rect formulas.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
        internal static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public void Rotate(Vector3 eulers) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) => EngineCore.SetParent(this, p, worldPositionStays);
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.m_Children.Find(c => c.m_GameObject.m_Name == part)) == null) return null;
            return t;
        }

        public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : m_GameObject.m_Scene?.roots.IndexOf(m_GameObject) ?? 0;
        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null) Move(m_Parent.m_Children, this, index);
            else if (m_GameObject.m_Scene != null) Move(m_GameObject.m_Scene.roots, m_GameObject, index);
        }
        static void Move<T>(List<T> list, T item, int index) { list.Remove(item); list.Insert(Math.Max(0, Math.Min(index, list.Count)), item); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        Vector2 ParentSize()
        {
            if (m_Parent is RectTransform p) { var r = p.rect; return new Vector2(r.width, r.height); }
            return new Vector2(Screen.width, Screen.height);
        }
        public Rect rect
        {
            get
            {
                var ps = ParentSize();
                float w = ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, h = ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }
        Vector2 AnchorPoint()
        {
            if (!(m_Parent is RectTransform p)) return Vector2.zero;
            var r = p.rect;
            return new Vector2(r.x + r.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                               r.y + r.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }
        public Vector2 anchoredPosition
        {
            get { var a = AnchorPoint(); return new Vector2(m_LocalPosition.x - a.x, m_LocalPosition.y - a.y); }
            set { var a = AnchorPoint(); m_LocalPosition = new Vector3(value.x + a.x, value.y + a.y, m_LocalPosition.z); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set { var o = value - offsetMax; m_SizeDelta += o; anchoredPosition += Vector2.Scale(o, m_Pivot); }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize();
            if (axis == Axis.Horizontal) m_SizeDelta.x = size - ps.x * (m_AnchorMax.x - m_AnchorMin.x);
            else m_SizeDelta.y = size - ps.y * (m_AnchorMax.y - m_AnchorMin.y);
        }
    }
}
