// Stand-in for the Unity engine's built-in components and assets. Colliders have real bounds;
// cameras really project. Rendering, audio and animation keep the state the code sets and draw
// or play nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider : Component {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger;
        /// <summary>The world box around the collider's shape.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        protected Bounds WorldBox(Vector3 center, Vector3 size) {
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Quaternion r = transform.rotation;
            Vector3 ext = Vector3.zero;
            foreach (Vector3 axis in new[] { Vector3.right * s.x, Vector3.up * s.y, Vector3.forward * s.z }) {
                Vector3 a = r * axis;
                ext += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
            }
            return new Bounds(c, ext * 2f);
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => WorldBox(center, size);
    }

    public class SphereCollider : Collider {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public override Bounds bounds => WorldBox(center, Vector3.one * radius * 2f);
    }

    public class Rigidbody : Component {
        public bool freezeRotation;
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
    }

    public class Shader : Object {
        /// <summary>
        /// Every name gives a new shader here, even a name no shader has, and isSupported below is
        /// always true; Unity's Shader.Find returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public bool isSupported => true;
    }

    public class Texture : Object {
        public int width, height;
    }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static void ReleaseTemporary(RenderTexture t) { }
    }

    [Serializable]
    public class Material : Object {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Only the shader, colour and main texture are copied, so values set through SetFloat,
        /// SetColor or SetTexture stay with the source; Unity's copy constructor carries every
        /// property over.
        /// </summary>
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) => properties.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) => properties.TryGetValue(name, out var v) ? (Color)v : Color.white;
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public HideFlags hideFlags;
    }

    public enum HideFlags { None, HideAndDontSave = 61 }

    public static class Graphics {
        /// <summary>
        /// None of the Blit overloads writes to the destination here; in Unity they draw the source
        /// into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public class Renderer : Component {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        [SerializeField] Material m_Material;
        public Material material {
            // Here material and sharedMaterial are one object, made on first read with a null
            // shader; in Unity, reading material gives the renderer its own copy, so later changes
            // no longer reach other renderers.
            get => m_Material ??= new Material((Shader)null);
            set => m_Material = value;
        }
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => new[] { material }; set => material = value.FirstOrDefault(); }
    }
    public class MeshRenderer : Renderer { }

    [Serializable]
    public class Mesh : Object {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Vector3[] normals = new Vector3[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }
    public class MeshFilter : Component {
        public Mesh mesh;
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public class TextMesh : Component {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
        public int fontSize;
    }

    public class GUIText : Behaviour {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>A camera with a real perspective projection; it renders nothing.</summary>
    public class Camera : Behaviour {
        internal static readonly List<Camera> allCamerasList = new List<Camera>();
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = Color.black;
        public float depth;
        public RenderTexture targetTexture;
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>
        /// When no active camera has the MainCamera tag, this falls back to the first active
        /// camera; Unity returns null then.
        /// </summary>
        public static Camera main => allCamerasList.FirstOrDefault(c => c && c.isActiveAndEnabled && c.tag == "MainCamera")
            ?? allCamerasList.FirstOrDefault(c => c && c.isActiveAndEnabled);
        public static Camera[] allCameras => allCamerasList.Where(c => c && c.isActiveAndEnabled).ToArray();
        public static int allCamerasCount => allCameras.Length;

        /// <summary>x and y 0..1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p) {
            Vector3 local = transform.InverseTransformDirection(p - transform.position);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = local.z == 0 ? 1e-6f : local.z;
            return new Vector3(0.5f + local.x / (z * t * aspect) * 0.5f, 0.5f + local.y / (z * t) * 0.5f, local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Ray ViewportPointToRay(Vector3 v) {
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * t * aspect, (v.y - 0.5f) * 2f * t, 1f);
            return new Ray(transform.position, transform.TransformDirection(local));
        }
        /// <summary>
        /// The ray starts at the camera's position here; Unity starts it on the near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0));
    }


    public class AudioClip : Object {
        public float length;
    }

    /// <summary>Keeps its clip, volume and whether it plays; plays nothing.</summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float time;
        public bool isPlaying { get; private set; }
        /// <summary>How many times it was started, for the host to read.</summary>
        public int playCount;
        public void Play() { isPlaying = true; playCount++; time = 0; }
        /// <summary>
        /// The delay is ignored and the source plays at once; isPlaying also stays true past the
        /// clip's length, which Unity clears when a non-looping clip ends.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { playCount++; }
        public void PlayOneShot(AudioClip c, float volumeScale) { playCount++; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
    }

    /// <summary>Keeps the parameters and the last trigger set on it; animates nothing.</summary>
    public class Animator : Behaviour {
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public string lastTrigger;
        public float speed = 1f;
        /// <summary>
        /// Only the latest trigger is kept, so a second SetTrigger replaces the first; Unity keeps
        /// every set trigger until a transition uses it or it is reset.
        /// </summary>
        public void SetTrigger(string name) { lastTrigger = name; }
        public void ResetTrigger(string name) { if (lastTrigger == name) lastTrigger = null; }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public void SetBool(string name, bool value) { Parameters[name] = value; }
        public void SetInteger(string name, int value) { Parameters[name] = value; }
        public float GetFloat(string name) => Parameters.TryGetValue(name, out var v) ? (float)v : 0f;
        public bool GetBool(string name) => Parameters.TryGetValue(name, out var v) && (bool)v;
        public void Play(string stateName) { lastTrigger = stateName; }
    }

    /// <summary>Keeps whether it plays and emits; draws nothing.</summary>
    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; } = true;
        public bool enableEmission = true;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
    }

    /// <summary>The Android bridge; there is no Java here, so calls return their default.</summary>
    public class AndroidJavaObject : IDisposable {
        public AndroidJavaObject(string className, params object[] args) { }
        public T Call<T>(string method, params object[] args) => default;
        public void Call(string method, params object[] args) { }
        public T GetStatic<T>(string field) => default;
        public T CallStatic<T>(string method, params object[] args) => default;
        public void CallStatic(string method, params object[] args) { }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
