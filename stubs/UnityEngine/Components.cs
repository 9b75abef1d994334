// Stand-in for the Unity engine's built-in components (UnityEngine): cameras, lights, renderers,
// materials, colliders, particles, audio and animators. They keep their state; only audio prints.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float fieldOfView = 60;
        public Ray ScreenPointToRay(Vector3 pos) => Engine.ScreenRay(pos);
    }

    public class Canvas : Behaviour { }

    public enum LightShadows { None, Hard }

    public class Light : Behaviour {
        public Color color = Color.white;
        public float shadowStrength = 1;
        public LightShadows shadows = LightShadows.Hard;
    }

    public class Shader : Object { }

    public class Material : Object {
        public Shader shader;
        public Vector2 mainTextureOffset;
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(Shader shader) { this.shader = shader; }
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
        public void SetColor(string property, Color color) => colors[property] = color;
        public void SetFloat(string property, float value) => floats[property] = value;
        public void CopyPropertiesFromMaterial(Material m) {
            colors = new Dictionary<string, Color>(m.colors);
            floats = new Dictionary<string, float>(m.floats);
            mainTextureOffset = m.mainTextureOffset;
        }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public bool receiveShadows = true;
        public Material[] sharedMaterials = new Material[0];
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        public Material material {
            get => sharedMaterials.FirstOrDefault();
            set => sharedMaterials = new[] { value }.Concat(sharedMaterials.Skip(1)).ToArray();
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer {
        public Color color = Color.white;
    }

    public class Mesh : Object { }

    public class MeshFilter : Component {
        public Mesh mesh;
    }

    // A collider is an axis-aligned box round its object: center and size in local units.
    public class Collider : Component {
        internal bool isTrigger;
        internal Vector3 center;
        internal virtual Vector3 Size => new Vector3(1, 1, 1);
        public Bounds bounds {
            get {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), Vector3.Scale(new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)), Size));
            }
        }
    }

    public class BoxCollider : Collider {
        internal Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Size => size;
    }

    public class CapsuleCollider : Collider {
        internal float radius = 0.5f, height = 2;
        internal override Vector3 Size => new Vector3(radius * 2, height, radius * 2);
    }

    public class ParticleSystem : Component {
        internal bool playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public class AudioClip : Object { }

    // Prints each sound it starts; a source heard only nearby (hearingDistance above 0) prints when
    // the listening camera is that close.
    public class AudioSource : Behaviour {
        public AudioClip clip;
        internal bool loop;
        internal float hearingDistance;
        public bool isPlaying { get; private set; }

        public void Play() {
            if (clip == null) return;
            isPlaying = true;
            Camera listener = Engine.Active().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            if (hearingDistance > 0 && (listener == null || Vector3.Distance(listener.transform.position, transform.position) > hearingDistance)) return;
            Engine.Print("[sound] " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop() {
            if (isPlaying && loop) Engine.Print("[sound] " + clip.name + " stopped");
            isPlaying = false;
        }
    }

    public class Animator : Behaviour {
        internal Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
    }
}
