/*
 * Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems;
 * not Unity's code). The widgets hold their values and nothing is drawn. A click reaches a button
 * through the pointer handlers, as the event system sends them: onClick runs when the button is
 * active and interactable. A toggle fires onValueChanged when isOn changes, and a ToggleGroup
 * turns the other toggles off. An event also runs the calls that a prefab description wired to it,
 * as the Inspector's persistent calls do, and an EventTrigger runs those wired to the pointer going
 * down and coming up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>The calls wired in the prefab: a method of a component, with its argument.
        /// They run before the listeners added in code, and a copy of the prefab points them at
        /// the copied components.</summary>
        internal List<(Object target, MethodInfo method, object[] args)> persistent = new List<(Object, MethodInfo, object[])>();
        protected void InvokePersistent() { foreach (var (target, method, args) in persistent.ToArray()) method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { InvokePersistent(); foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        void Awake() { current = this; }
        void OnEnable() { current = this; }

        /// <summary>The object the pointer is down on, until it comes up.</summary>
        internal static GameObject Pressed;

        /// <summary>True while the pointer is down on a UI object: the player's clicks and holds
        /// on UI paths; taps on the screen reach the world.</summary>
        public bool IsPointerOverGameObject(int pointerId) { return Pressed != null; }

        /// <summary>Presses and releases the pointer on an object, as a click of the player
        /// does: down, up, then click, each to the handlers on that object.</summary>
        public static void Click(GameObject target)
        {
            Down(target);
            Up(target);
        }

        /// <summary>The pointer goes down on an object and stays there until Up.</summary>
        public static void Down(GameObject target)
        {
            Pressed = target;
            foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData());
        }

        /// <summary>The pointer comes up on the object it went down on, which clicks it, and leaves.</summary>
        public static void Up(GameObject target)
        {
            var data = new PointerEventData();
            foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
            foreach (var h in target.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
            Pressed = null;
        }
    }

    /// <summary>Runs what the prefab wired to the pointer going down and coming up on its object.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        public TriggerEvent pointerDown = new TriggerEvent();
        public TriggerEvent pointerUp = new TriggerEvent();
        public void OnPointerDown(PointerEventData eventData) { pointerDown.Invoke(eventData); }
        public void OnPointerUp(PointerEventData eventData) { pointerUp.Invoke(eventData); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1f;
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
        internal bool Usable { get { return interactable && isActiveAndEnabled; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (Usable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        bool on;
        ToggleGroup groupValue;
        public ToggleGroup group
        {
            get { return groupValue; }
            set { groupValue?.toggles.Remove(this); groupValue = value; if (isActiveAndEnabled) Join(); }
        }
        void OnEnable() { Join(); }
        void OnDisable() { groupValue?.toggles.Remove(this); }
        void Join()
        {
            if (groupValue == null || groupValue.toggles.Contains(this)) return;
            groupValue.toggles.Add(this);
            if (on) groupValue.TurnOthersOff(this);
        }
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                if (!value && groupValue != null && !groupValue.allowSwitchOff && groupValue.toggles.All(t => t == this || !t.on)) return;
                on = value;
                if (value) groupValue?.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }
        public void OnPointerClick(PointerEventData eventData) { if (Usable) isOn = !isOn; }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        internal void TurnOthersOff(Toggle keep)
        {
            foreach (var t in toggles.ToArray()) if (t != keep && t.isOn) { toggles.Remove(t); t.isOn = false; toggles.Add(t); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float current;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get { return current; }
            set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == current) return; current = v; onValueChanged.Invoke(v); }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }

    public class Dropdown : Selectable
    {
        public int value { get; set; }
    }

    public class HorizontalLayoutGroup : MonoBehaviour { }
    public class ContentSizeFitter : MonoBehaviour { }
    public class GraphicRaycaster : MonoBehaviour { }
}
