// Stand-in for Unity's UI, event and pointer types (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems), written from the project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unity event, pointer and UI types reduced to plain property storage and list-held listeners.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public override void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public override void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Empty here, and Image does not override it; Unity's Image resizes itself to its sprite.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        string m_Text = "";
        /// <summary>Null is kept as empty text, as Unity's Text does.</summary>
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        /// <summary>The scene's images start with a placeholder sprite (the code reads its pivot).</summary>
        public Sprite sprite { get; set; } = Sprite.Create(new Texture2D { name = "placeholder" }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        public Sprite overrideSprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Reads the Image on this object and ignores sets; Unity uses the target graphic instead.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } set { } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public class OnChangeEvent : UnityEvent<string> { }
        string m_text = "";
        public string text { get { return m_text; } set { m_text = value ?? ""; onValueChanged.Invoke(m_text); } }
        Graphic m_placeholder;
        /// <summary>The field's placeholder text, a child as a prefab's input field holds.</summary>
        public Graphic placeholder
        {
            get
            {
                if (m_placeholder == null) { var go = new GameObject("Placeholder"); go.transform.SetParent(transform, false); m_placeholder = go.AddComponent<Text>(); }
                return m_placeholder;
            }
            set { m_placeholder = value; }
        }
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        public OnChangeEvent onEndEdit { get; } = new OnChangeEvent();
        /// <summary>
        /// Does nothing; Unity's input field starts editing on a click.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool m_isOn;
        public bool isOn { get { return m_isOn; } set { if (m_isOn == value) return; m_isOn = value; onValueChanged.Invoke(value); } }
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();
    }

    public class Slider : Selectable
    {
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        /// <summary>
        /// Unclamped and fires no event, unlike Unity's Slider.
        /// </summary>
        public float value { get; set; }
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
