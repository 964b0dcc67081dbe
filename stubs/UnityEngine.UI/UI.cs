// Stand-in for UnityEngine.UI: texts, images, buttons and toggles hold their values; nothing is
// drawn. Text.preferredWidth is a plain estimate from the length and the font size.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public int fontSize = 14;
        public Color color = Color.white;

        public float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        /// <summary>
        /// Fires onValueChanged only on change; in a group the others turn off first, while this one
        /// already reads as on.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (value && group != null)
                    foreach (var other in FindObjectsOfType<Toggle>())
                        if (other != this && other.group == group)
                            other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public IEnumerable<Toggle> ActiveToggles()
        {
            return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.isOn);
        }
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
    }
}
