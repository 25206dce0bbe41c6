// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems), so the game's scripts run without Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() { listeners.Clear(); }
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected Delegate[] Snapshot() { return listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent&lt;T0&gt;, this stub has no public AddListener, so no public
        /// member can add a listener to it.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class PointerEventData
    {
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;
        // The scene's event system; one is made at the scene's root when the scene has none.
        public static EventSystem current
        {
            get
            {
                if (_current) return _current;
                // Unity's getter gives null when there is no event system instead of creating one
                // as this stub does.
                _current = Engine.FindObjects(typeof(EventSystem), false).Cast<EventSystem>().FirstOrDefault()
                           ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return _current;
            }
            set { _current = value; }
        }
        public int pixelDragThreshold { get; set; } = 10;
    }

    public abstract class BaseRaycaster : UIBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public virtual void SetNativeSize() { }
    }
    public abstract class MaskableGraphic : Graphic { }


    public class Text : MaskableGraphic
    {
        string _text = "";
        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        float _fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return _fill; } set { _fill = Mathf.Clamp01(value); } }
        public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        // Interactable, and no CanvasGroup above says otherwise.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.gameObject.Lookup(typeof(CanvasGroup)) as CanvasGroup;
                if (g != null && g.enabled) { if (!g.interactable) return false; if (g.ignoreParentGroups) break; }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }
        // As Unity's: a click on an active, interactable button invokes onClick (an exception is logged, not thrown).
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            try { onClick.Invoke(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float _value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public bool wholeNumbers { get; set; }
        public float value { get { return _value; } set { Set(value); } }
        void Set(float v)
        {
            // The range is fixed to 0..1 in this stub, which has no minValue or maxValue, unlike
            // Unity's Slider, which clamps to those bounds (0 and 1 by default).
            v = Mathf.Clamp01(v);
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == _value) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }


    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        RectTransform _content;
        Vector2 _pos = new Vector2(0, 1);
        // The scrolled content: a child "Content" when the scene gave none.
        public RectTransform content { get { return _content ?? (_content = (RectTransform)transform.Find("Content")); } set { _content = value; } }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 normalizedPosition { get { return _pos; } set { if (_pos == value) return; _pos = value; onValueChanged.Invoke(value); } }
        public float verticalNormalizedPosition { get { return _pos.y; } set { normalizedPosition = new Vector2(_pos.x, value); } }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string _text = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
        public string text
        {
            get { return _text; }
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        RectOffset _padding = new RectOffset();
        public RectOffset padding { get { return _padding; } set { _padding = value ?? new RectOffset(); } }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing in this stub, whereas Unity recalculates the layout of layoutRoot and its
        /// children at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }


    public abstract class BaseMeshEffect : UIBehaviour { }
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }


    public class GraphicRaycaster : BaseRaycaster
    {
    }


}

namespace UnityEngine
{
}
