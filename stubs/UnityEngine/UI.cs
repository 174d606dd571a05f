// Stands in for Unity's UI system: Canvas and CanvasGroup (UnityEngine) and the uGUI components
// (UnityEngine.UI). They hold the state the game sets; taps reach a control only as on a phone.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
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
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // Sizes the image to its sprite's pixels; there are no pixels here.
        public void SetNativeSize()
        {
        }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;

        // Why a tap cannot reach this control, or null when it can.
        protected string TapBlocked()
        {
            if (!gameObject.activeInHierarchy)
            {
                return "not active";
            }
            if (!enabled)
            {
                return "not enabled";
            }
            if (!interactable)
            {
                return "not interactable";
            }
            // Every ancestor's CanvasGroup is checked, so a group anywhere above the control can
            // block it.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && (!group.interactable || !group.blocksRaycasts))
                {
                    return "blocked by CanvasGroup on " + t.name;
                }
            }
            return null;
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        // The console player's tap: clicks, or says why it cannot.
        public string Click()
        {
            string reason = TapBlocked();
            if (reason == null)
            {
                onClick.Invoke();
            }
            return reason;
        }
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (value && m_Group != null)
                {
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                {
                    m_Group.m_Toggles.Remove(this);
                }
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.m_Toggles.Add(this);
                }
            }
        }

        // The console player's tap: in a group it turns on, alone it flips; or says why it cannot.
        public string Click()
        {
            string reason = TapBlocked();
            if (reason == null)
            {
                isOn = m_Group != null || !m_IsOn;
            }
            return reason;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal List<Toggle> m_Toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        [SerializeField] private int m_Value;

        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value)
                {
                    return;
                }
                // The value is stored as given, not clamped to the options' range as Unity's
                // Dropdown does, and onValueChanged fires for it even when it names no option.
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
