// Stand-in for the Unity engine's UI components (UnityEngine.UI): texts, images, buttons, toggles,
// input fields, scrollbars and layout groups. The start program presses buttons and toggles and
// types into the focused input field.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
        public Color color = Color.black;
    }

    public class Image : Behaviour {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Selectable : Behaviour {
        public bool interactable = true;
    }

    public class Button : Selectable {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : ICopied {
            internal List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            internal void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
            object ICopied.Copy() => new ButtonClickedEvent { listeners = new List<Action>(listeners) };
        }
    }

    public class Toggle : Selectable {
        bool on = true;
        internal List<Action<bool>> onValueChanged = new List<Action<bool>>();
        public bool isOn {
            get => on;
            set {
                if (on == value) return;
                on = value;
                foreach (Action<bool> a in onValueChanged.ToArray()) a(value);
            }
        }
    }

    public class InputField : Selectable {
        internal static InputField focused;
        public string text = "";
        public bool isFocused => focused == this && gameObject.activeInHierarchy;
        public void Select() => focused = this;
        public void MoveTextEnd(bool shift) { }
    }

    public class Scrollbar : Selectable { }

    public class HorizontalLayoutGroup : Behaviour { }
}
