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
        [SerializeField] Color colorValue = Color.white;

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>Nothing is drawn, so there is nothing to rebuild.</summary>
        public void SetAllDirty() { }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite spriteValue;

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string textValue = string.Empty;

        public string text
        {
            get { return textValue; }
            set { textValue = value; }
        }
    }

    /// <summary>An on/off switch: setting isOn to a new value fires onValueChanged. While the toggle is active in a
    /// group, turning it on turns the group's other toggles off, and it cannot be turned off while none of them is on.</summary>
    public class Toggle : MonoBehaviour
    {
        // The scene sets onValue by name, as a scene load fills in a serialized field.
        [SerializeField] bool onValue;
        [SerializeField] ToggleGroup groupValue;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public class ToggleEvent : UnityEvent<bool> { }

        public bool isOn
        {
            get { return onValue; }
            set
            {
                if (onValue == value)
                    return;
                ToggleGroup shared = ActiveIn();
                if (shared != null && !value && !shared.HasOtherOn(this))
                {
                    // The only one on stays on; its listeners hear so, to stay in step with it.
                    onValueChanged.Invoke(true);
                    return;
                }
                onValue = value;
                if (shared != null && value)
                    shared.TurnOffAllBut(this);
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return groupValue; }
            set
            {
                groupValue = value;
                if (onValue && ActiveIn() != null)
                    groupValue.TurnOffAllBut(this);
            }
        }

        /// <summary>The group, when this toggle is enabled and active in the hierarchy; otherwise null.</summary>
        ToggleGroup ActiveIn() => groupValue != null && enabled && gameObject.activeInHierarchy ? groupValue : null;
    }

    /// <summary>Keeps no list: its toggles are the scene's toggles that name it as their group, so a clone of a
    /// prefab holding a group and its toggles works as the original does.</summary>
    public class ToggleGroup : MonoBehaviour
    {
        List<Toggle> Toggles()
        {
            var found = new List<Toggle>();
            foreach (MonoBehaviour b in Engine.behaviours)
            {
                if (b is Toggle t && !t.destroyed && t.group == this)
                    found.Add(t);
            }
            return found;
        }

        internal bool HasOtherOn(Toggle toggle) => Toggles().Exists(t => t != toggle && t.isOn);

        internal void TurnOffAllBut(Toggle toggle)
        {
            foreach (Toggle t in Toggles())
            {
                if (t != toggle)
                    t.isOn = false;
            }
        }
    }
}
