// Stand-in for Unity's UI and event types: graphics, texts, images, toggles and their groups.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>Nothing is drawn, so there is nothing to rebuild.</summary>
        public void SetAllDirty() { }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    /// <summary>Setting isOn to a new value fires onValueChanged; in an active group, turning one on turns the
    /// others off, and the last one on stays on.</summary>
    public class Toggle : MonoBehaviour
    {
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public class ToggleEvent : UnityEvent<bool> { }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (m_Group != null && enabled && gameObject.activeInHierarchy && (m_IsOn || !m_Group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (value == null)
                    return;
                value.toggles.Add(this);
                if (m_IsOn && enabled && gameObject.activeInHierarchy)
                    value.NotifyToggleOn(this);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal bool AnyTogglesOn() => toggles.Exists(t => t && t.isOn);

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in toggles.ToArray())
            {
                if (t != on && t && t.isOn)
                    t.isOn = false;
            }
        }
    }
}
