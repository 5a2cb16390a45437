// Stand-in for the UnityEngine.UI widgets (Unity UI), written from the app's calls: plain state holders.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable { get; set; } = true;

        // A press selects the object (which calls OnSelect), as in Unity.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (interactable) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        internal virtual void Deselected() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;

        // Raises onValueChanged only on a real change.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        protected TouchScreenKeyboard m_Keyboard;
        bool m_Focused;

        public string text { get; set; } = "";
        public bool isFocused { get { return m_Focused; } }

        // Selecting focuses the field and opens the (stand-in) keyboard.
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_Focused = true;
            if (m_Keyboard == null) m_Keyboard = new TouchScreenKeyboard();
        }

        internal override void Deselected() { m_Focused = false; m_Keyboard = null; }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        // Every ScrollRect in a prefab has its content; without prefabs a child "Content" stands in.
        void Awake()
        {
            if (m_Content != null) return;
            var go = new GameObject("Content");
            go.transform.SetParent(transform, false);
            m_Content = (RectTransform)go.transform;
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine
{
    // The on-screen keyboard an InputField opens; done is set by whoever plays the user.
    public class TouchScreenKeyboard
    {
        public bool done { get; set; }
    }
}
