// Stand-in for the game engine's UI package (UnityEngine.UI, UnityEngine.EventSystems): state and
// events of the controls, no drawing or layout. Only what src/ and the other stand-ins call.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }

        public InputButton button;
        public Vector2 position;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color colorValue = Color.white;

        public virtual Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Mask : UIBehaviour { }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here; the engine recalculates the layout under the root at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public struct ColorBlock
    {
        public Color disabledColor;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors;

        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        public bool IsInteractable()
        {
            return interactable;
        }

        public virtual void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> Toggles = new List<Toggle>();
    }

    /// <summary>
    /// In a group, turning one toggle on turns the others off, and the one that is on stays on.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField]
        private bool isOnValue;
        private ToggleGroup groupValue;

        public ToggleGroup group
        {
            get { return groupValue; }
            set
            {
                groupValue = value;
                // The toggle is never removed from its former group's list, and a null group
                // throws here; the engine's Toggle unregisters from the old group and accepts
                // null.
                value.Toggles.Add(this);
            }
        }

        public bool isOn
        {
            get { return isOnValue; }
            set { set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            set(value, false);
        }

        private void set(bool value, bool notify)
        {
            // A notified switch-off is refused in any group, while SetIsOnWithoutNotify(false)
            // goes through; the engine's Toggle turns a grouped toggle off either way and forces
            // it back on only when no toggle in the group is on and allowSwitchOff is false.
            if (isOnValue == value || (!value && groupValue != null && notify))
            {
                return;
            }
            isOnValue = value;
            if (value && groupValue != null)
            {
                foreach (var other in groupValue.Toggles)
                {
                    if (other != this && other.isOnValue)
                    {
                        other.isOnValue = false;
                        if (notify)
                        {
                            other.onValueChanged.Invoke(false);
                        }
                    }
                }
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        [SerializeField]
        private float sliderValue;

        public float value
        {
            get { return sliderValue; }
            set { set(value, true); }
        }

        public void SetValueWithoutNotify(float input)
        {
            set(input, false);
        }

        private void set(float input, bool notify)
        {
            var clamped = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers)
            {
                clamped = (float)System.Math.Round(clamped);
            }
            if (clamped == sliderValue)
            {
                return;
            }
            sliderValue = clamped;
            if (notify)
            {
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        public ScrollEvent onValueChanged = new ScrollEvent();
        public int numberOfSteps;
        [SerializeField]
        private float scrollValue;
        [SerializeField]
        private float sizeValue = 0.2f;

        public float value
        {
            get { return scrollValue; }
            set
            {
                var clamped = Mathf.Clamp(value, 0, 1);
                if (clamped == scrollValue)
                {
                    return;
                }
                scrollValue = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public float size
        {
            get { return sizeValue; }
            set { sizeValue = Mathf.Clamp(value, 0, 1); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform viewport;
        public RectTransform content;
        public Scrollbar verticalScrollbar;
        public float scrollSensitivity = 1;

        public float verticalNormalizedPosition
        {
            get { return verticalScrollbar.value; }
            set { verticalScrollbar.value = value; }
        }
    }
}
