// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and the attributes the scripts carry. Destroyed objects compare equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        string objectName;

        public virtual string name {
            get => objectName;
            set => objectName = value;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";
        public int GetInstanceID() => base.GetHashCode();

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) Host.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) Host.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj) {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // This stub climbs to the root and marks it, so a child object keeps its whole
            // hierarchy. Unity only honours DontDestroyOnLoad on root GameObjects and logs a
            // warning for a child.
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) => Host.Clone(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Host.Clone(original, null, position, rotation);
        public static Object Instantiate(Object original, Transform parent) => Host.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Host.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Clone(original, parent, null, null);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => typeof(T) == typeof(GameObject) ? new Object[] { g } : g.components.ToArray<Object>())
                .OfType<T>().ToArray();
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isPrefab;
        internal bool keepOnLoad;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool prefab) {
            this.name = name;
            isPrefab = prefab;
            components.Add(new Transform { go = this });
            if (!prefab) Host.Register(this);
        }
        public GameObject(string name, params Type[] types) : this(name) {
            foreach (Type t in types) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value) {
            if (value == activeSelfValue || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (isPrefab) return;
            bool now = activeInHierarchy;
            if (was && !now) Host.Deactivated(this);
            if (!was && now) Host.Activated(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (!isPrefab) Host.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        /// <summary>Calls the method of that name on every script of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            bool received = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                if (!b.destroyed && Host.Call(b, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>
        /// This stub compares the name as a whole. Unity also treats a name containing '/' as a
        /// path and walks down the hierarchy to find it.
        /// </summary>
        public static GameObject Find(string name) => Host.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// This stub returns null when no live, active object carries the tag, including when the
        /// tag was never defined. Unity throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Host.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            go.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component {
        [SerializeField] bool m_Enabled = true;
        public bool enabled {
            get => m_Enabled;
            set {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Host.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
    }

    /// <summary>A coroutine that StartCoroutine runs; yield it to wait for it.</summary>
    public class Coroutine : YieldInstruction {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        internal object waitingFor;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, enabledCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// This auto-property starts as false in this stub. Unity's useGUILayout defaults to true.
        /// </summary>
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value) {
            var routine = (IEnumerator)Host.Invoke(this, methodName, value);
            return Host.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) {
            foreach (var c in coroutines.Where(c => c.methodName == methodName).ToList()) Host.StopCoroutine(c);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Host.StopCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) {
            foreach (var c in coroutines.Where(c => c.stack.Contains(routine)).ToList()) Host.StopCoroutine(c);
        }
        public void StopAllCoroutines() {
            foreach (var c in coroutines.ToList()) Host.StopCoroutine(c);
        }

        public void Invoke(string methodName, float time) { Host.ScheduleInvoke(this, methodName, time); }
        public void CancelInvoke() { Host.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) => Host.IsInvoking(this, methodName);

        public static void print(object message) { Debug.Log(message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) { }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute {
        public TooltipAttribute(string tooltip) { }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        /// <summary>
        /// This stub ignores the type. Unity's AddComponent adds each required component that is
        /// missing, and this stub's AddComponent adds only the requested one.
        /// </summary>
        public RequireComponent(Type type) { }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute {
        public AddComponentMenu(string menuName) { }
    }
}
