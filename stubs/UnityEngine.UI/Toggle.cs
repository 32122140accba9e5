// Stand-in for UnityEngine.UI's Toggle and ToggleGroup: onValueChanged is raised when isOn changes,
// and a toggle turned on turns the other toggles of its group off.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField]
        bool m_IsOn;
        [SerializeField]
        ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (value && m_Group != null)
                    m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                    m_Group.toggles.Remove(this);
                m_Group = value;
                Register();
                if (m_IsOn && m_Group != null)
                    m_Group.NotifyToggleOn(this);
            }
        }

        // A cloned or scene toggle joins the group its serialized field names.
        void OnEnable()
        {
            Register();
        }

        void Register()
        {
            if (m_Group != null && !m_Group.toggles.Contains(this))
                m_Group.toggles.Add(this);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsClickable())
                isOn = !isOn;
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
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
