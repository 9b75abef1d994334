// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// transforms and behaviours, with the engine's activation, messages and coroutines (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && this == null;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Only a GameObject may be passed. A component throws InvalidCastException in the cast,
        /// whereas Unity clones the component's game object and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original, null, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)(Object)Engine.Clone((GameObject)(Object)original, parent, true, position, rotation);
        /// <summary>
        /// A component argument destroys its whole game object here, whereas Unity's
        /// DestroyImmediate removes just that component.
        /// </summary>
        public static void DestroyImmediate(Object obj) => Engine.Destroy(obj as GameObject ?? ((Component)obj).gameObject);
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool active = true, asset;
        internal string scene;
        public int layer;
        internal string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        internal GameObject(string name, bool rectTransform = false) {
            this.name = name;
            transform = rectTransform ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            scene = Engine.buildingScene ?? Engine.activeScene;
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        internal T[] GetComponentsInChildren<T>() => Engine.Hierarchy(this).SelectMany(g => g.components.OfType<T>()).ToArray();

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (Engine.buildingScene == null) Engine.Refresh(this);
            return c;
        }
    }

    public class Component : Object {
        internal bool awoken, started, enabledNow;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component, IEnumerable {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent {
            get => parentTransform;
            set {
                Vector3 p = position; Quaternion r = rotation;
                gameObject.scene = Engine.RootOf(gameObject).scene;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                // Only world position and rotation are restored after reparenting, and localScale
                // stays as it was, so world scale can change. Unity's parent setter also keeps
                // world scale.
                position = p; rotation = r;
                Engine.Refresh(gameObject);
            }
        }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 position {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parent == null ? localRotation : Quaternion.Mul(parent.rotation, localRotation);
            set => localRotation = parent == null ? value : Quaternion.Mul(parent.rotation.Inverse(), value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        internal Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 s = lossyScale, l = rotation.Inverse() * (p - position);
            return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
        }

        public void LookAt(Vector3 target, Vector3 worldUp) {
            if ((target - position).sqrMagnitude > 1e-8f) rotation = Quaternion.LookRotation(target - position, worldUp);
        }
        public void LookAt(Vector3 target) => LookAt(target, Vector3.up);
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public Transform Find(string n) {
            Transform t = this;
            foreach (string part in n.Split('/')) {
                t = t?.children.FirstOrDefault(c => c.name == part);
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// The rect is always the sizeDelta here because this stub has no anchors. In Unity the
        /// size also depends on the anchors and the parent's rect.
        /// </summary>
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }

    public class Behaviour : Component {
        bool isEnabled = true;
        public bool enabled {
            get => isEnabled;
            set { isEnabled = value; Engine.Refresh(gameObject); }
        }
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waiting;
        internal float resumeAt;
        internal int startFrame;
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
