// Stand-in for UnityEngine.EventSystems: there is no UI ray caster, so no pointer is ever over a
// UI object; a press or release is made by calling an EventTrigger's pointer method, as a click is
// made by invoking a button's onClick.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current
        {
            get
            {
                var system = FindObjectOfType<EventSystem>();
                return system != null && system.enabled ? system : null;
            }
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }

    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerDown, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerUp, eventData);
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers)
                if (entry.eventID == id)
                    entry.callback.Invoke(eventData);
        }
    }
}
