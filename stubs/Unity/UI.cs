// Stand-in for Unity's UI, TextMeshPro and event system packages (not Unity): the members the
// scripts call. Nothing is drawn; the console player clicks, slides and types.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : Behaviour
    {
        [SerializeField] public Color color = new Color(1, 1, 1);
    }

    /// <summary>A submit clicks it.</summary>
    public class Button : Behaviour, ISubmitHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();
        /// <summary>
        /// Invokes onClick even on a disabled or non-interactable button, whereas Unity's Button
        /// ignores a submit then.
        /// </summary>
        public void OnSubmit(BaseEventData eventData) => onClick.Invoke();
    }

    public class Slider : Behaviour
    {
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        /// <summary>Between 0 and 1; a new value raises onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                // The range is always 0 to 1 here, as there is no minValue or maxValue, unlike
                // Unity's adjustable range.
                value = Mathf.Clamp(value, 0, 1);
                if (value == m_Value)
                    return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : Behaviour
    {
        [SerializeField] public bool isOn;
    }

    public class VerticalLayoutGroup : Behaviour { }

    /// <summary>Moves by its velocity in unscaled time, from 1 (top) to 0 (bottom) of its content.</summary>
    public class ScrollRect : Behaviour
    {
        [SerializeField] public float contentHeight = 4000;
        public Vector2 velocity { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1;

        void LateUpdate()
        {
            var moved = verticalNormalizedPosition - velocity.y * Time.unscaledDeltaTime / contentHeight;
            verticalNormalizedPosition = Mathf.Clamp(moved, 0, 1);
            if (verticalNormalizedPosition != moved)
                velocity = Vector2.zero;
        }
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;

    public class TMP_ColorGradient : Object { }

    public class TMP_Text : Behaviour
    {
        [SerializeField] public string text = "";
        [SerializeField] public Color color = new Color(1, 1, 1);
        [SerializeField] public TMP_ColorGradient colorGradientPreset;
    }

    public class TMP_InputField : Behaviour
    {
        [SerializeField] public string text = "";
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this)
                current = null;
        }

        /// <summary>The previous selection's IDeselectHandlers get OnDeselect.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject)
                return;
            var previous = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            // Only the previous selection is told; Unity also sends OnSelect to the new one.
            if (previous)
            {
                foreach (var handler in previous.GetComponents<IDeselectHandler>())
                    handler.OnDeselect(new BaseEventData(this));
            }
        }
    }
}
