// Stand-in for UnityEngine.UI (Unity engine is not available here): UI components hold their fields and raise their
// events; nothing is drawn. A test or the host presses a button through onClick.Invoke().
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        MiddleLeft,
        MiddleCenter
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// This stub always returns true; Unity returns false when the screen ray does not meet the
        /// rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public bool supportRichText = true;
        public TextAnchor alignment;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        float _value;

        public float value
        {
            get { return _value; }
            set
            {
                var clamped = Mathf.Clamp(value, minValue, maxValue);
                if (_value != clamped)
                {
                    _value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;

        /// <summary>
        /// Only the vertical value is kept here: x always reads 0 and a set x is dropped, unlike
        /// Unity, which also keeps a horizontal position.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(0, verticalNormalizedPosition); }
            set { verticalNormalizedPosition = value.y; }
        }
    }

    public class LayoutElement : Behaviour
    {
        public float minHeight;
        public float preferredHeight;
    }

    public class VerticalLayoutGroup : Behaviour
    {
    }
}
