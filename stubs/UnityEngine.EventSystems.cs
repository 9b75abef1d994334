// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): whether the pointer is on
// the UI, and pointer enter/exit triggers that the start program fires as the pointer moves.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        public static EventSystem current;
        void OnEnable() { current = this; }
        public bool IsPointerOverGameObject() => Engine.pointerOverUI;
    }

    public enum EventTriggerType { PointerEnter, PointerExit }

    public class BaseEventData { }

    public class EventTrigger : MonoBehaviour {
        public List<Entry> triggers = new List<Entry>();

        public class Entry {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public class TriggerEvent {
            internal List<Action<BaseEventData>> listeners = new List<Action<BaseEventData>>();
            public void AddListener(Action<BaseEventData> call) => listeners.Add(call);
        }

        internal void Fire(EventTriggerType type) {
            foreach (Entry e in triggers.ToArray()) {
                if (e.eventID == type) foreach (var a in e.callback.listeners.ToArray()) a(new BaseEventData());
            }
        }
    }
}
