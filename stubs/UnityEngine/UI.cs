// Stand-in for the Unity engine and its UI packages, written for this project: not Unity's code.
// UI values and events, TextMeshPro text and dropdown, and the event system's pointer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// This stub treats the rect's position as its centre and checks the point against half its
        /// size times the absolute scale, ignoring pivot, rotation and camera, unlike Unity, which
        /// tests against the rect's projected corners.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if (rect == null) return false;
            Vector3 p = rect.position, s = rect.lossyScale;
            return Math.Abs(screenPoint.x - p.x) <= rect.sizeDelta.x * Math.Abs(s.x) / 2
                && Math.Abs(screenPoint.y - p.y) <= rect.sizeDelta.y * Math.Abs(s.y) / 2;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// This stub sets color at once and ignores the duration, time scale and alpha flag, unlike
        /// Unity, which tweens the canvas renderer's colour over the duration.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => color = targetColor;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public override string ToString() => "fill " + fillAmount.ToString("F3") + ", sprite " + (sprite != null ? sprite.name : "none") + ", " + (enabled ? "shown" : "hidden");
    }

    public class RawImage : Graphic
    {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
        public override string ToString() => "\"" + text + "\"";
    }

    public struct ColorBlock
    {
        public float fadeDuration;
    }

    public class Selectable : Behaviour
    {
        public ColorBlock colors = new ColorBlock { fadeDuration = 0.1f };
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        float current;
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
        public override string ToString() => "value " + current;
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace TMPro
{
    using UnityEngine.UI;

    public class TMP_Text : Graphic
    {
        public string text = "";
        public void SetText(string sourceText) => text = sourceText;
        public override string ToString() => "\"" + text + "\"";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public string captionText { get; private set; } = "";
        int current;
        public int value
        {
            get => current;
            set
            {
                int v = Math.Max(0, Math.Min(value, options.Count - 1));
                if (v == current) return;
                current = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }
        public void ClearOptions() { options.Clear(); current = 0; RefreshShownValue(); }
        /// <summary>
        /// This stub does not call RefreshShownValue after adding, unlike TextMeshPro, so the
        /// caption keeps its old text until the value changes or a refresh runs.
        /// </summary>
        public void AddOptions(List<string> list) => options.AddRange(list.Select(s => new OptionData(s)));
        public void RefreshShownValue() => captionText = current < options.Count ? options[current].text : "";
        public override string ToString() => "value " + current + " \"" + captionText + "\" of " + options.Count;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public GameObject pointerEnter, pointerDrag;
    }

    public class EventSystem : Behaviour
    {
        static EventSystem currentSystem;
        public static EventSystem current { get => currentSystem; set => currentSystem = value; }
        /// <summary>The UI object under the pointer, set by the host's pointer.</summary>
        public GameObject hovered;

        internal override void OnActivated() => currentSystem = this;

        /// <summary>
        /// This stub adds only the active hovered object, unlike Unity, which gathers and sorts
        /// hits from every raycaster.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            if (hovered != null && hovered.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = hovered });
        }
    }
}
