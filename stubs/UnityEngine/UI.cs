// Stand-in for UnityEngine.UI (Unity engine is not available here): UI components keep the values set on them; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual void SetAllDirty() { }
    }

    public class Text : Graphic
    {
        string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value; } }
    }

    public class Image : Graphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        /// <summary>
        /// SetNativeSize leaves the size unchanged in this stub, unlike Unity, which sizes the
        /// RectTransform to the sprite's native size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Button : MonoBehaviour { }

    public class ScrollRect : MonoBehaviour
    {
        RectTransform m_Content;
        Vector2 m_Normalized = new Vector2(0, 1);
        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Vector2 normalizedPosition { get { return m_Normalized; } set { m_Normalized = value; } }
        public float verticalNormalizedPosition { get { return m_Normalized.y; } set { m_Normalized.y = value; } }
    }

    public class HorizontalLayoutGroup : MonoBehaviour { }
    public class ContentSizeFitter : MonoBehaviour { }
}
