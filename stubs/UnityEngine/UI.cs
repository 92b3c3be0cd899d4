// Stand-in for the Unity engine's UI (UnityEngine.UI) and event system interfaces
// (UnityEngine.EventSystems): the state the game sets and reads, no drawing.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public bool raycastTarget = true;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    /// <summary>A blank placeholder for a font.</summary>
    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        [SerializeField] Image m_Image;

        /// <summary>The button's own Image unless another is set.</summary>
        public Image image
        {
            get => m_Image ? m_Image : GetComponent<Image>();
            set => m_Image = value;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        public float minValue = 0;
        public float maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>A change, clamped to the range, raises onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
