// Stand-in for UnityEngine.UI's Toggle and ToggleGroup: onValueChanged is raised when isOn changes,
// and a toggle turned on turns the other toggles of its group off.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField]
        bool on;
        [SerializeField]
        ToggleGroup toggleGroup;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return on; }
            // Here the only toggle that is on in a group can be turned off. Unity's ToggleGroup
            // keeps it on unless allowSwitchOff is set.
            set
            {
                if (on == value)
                    return;
                on = value;
                if (value && toggleGroup != null)
                    toggleGroup.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null)
                    toggleGroup.toggles.Remove(this);
                toggleGroup = value;
                Register();
                if (on && toggleGroup != null)
                    toggleGroup.NotifyToggleOn(this);
            }
        }

        // A cloned or scene toggle joins the group its serialized field names.
        void OnEnable()
        {
            Register();
        }

        void Register()
        {
            if (toggleGroup != null && !toggleGroup.toggles.Contains(this))
                toggleGroup.toggles.Add(this);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsClickable())
                isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles)
            {
                if (other != toggle)
                    other.isOn = false;
            }
        }
    }
}
