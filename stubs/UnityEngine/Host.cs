// Stand-in for the Unity engine's player loop, and the host's side of it: the scene's objects,
// the life cycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, Invoke,
// trigger messages, Destroy at frame end, scene loading through builders that the host registers,
// and prefabs held outside the scene. A program drives it with Host.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Host {
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static string pendingScene;
        static bool inFrame;

        internal static string currentScene = "";

        class Invocation {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        /// <summary>Forgets every object, scene builder and timer: a new start of the program.</summary>
        public static void Reset() {
            foreach (var go in live.ToList()) DestroyNow(go);
            live.Clear(); pendingAwake.Clear(); destroyQueue.Clear(); invocations.Clear();
            sceneBuilders.Clear(); touching.Clear();
            pendingScene = null; currentScene = ""; inFrame = false;
            Time.Reset();
            Input.Reset();
            Camera.allCamerasList.Clear();
        }

        /// <summary>Registers the builder that makes the objects of the scene of that name.</summary>
        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        /// <summary>A new object held outside the scene, to instantiate from; it never runs.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name, true);

        /// <summary>A new child of a prefab, or of a scene object.</summary>
        public static GameObject NewChild(GameObject parent, string name) {
            var go = new GameObject(name, parent.isPrefab);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static string ActiveScene => currentScene;
        /// <summary>The scene's place in the order the host registered the builders.</summary>
        public static int SceneIndex(string name) => sceneBuilders.Keys.ToList().IndexOf(name);

        /// <summary>Loads a scene now when no frame runs, else at the end of the frame.</summary>
        public static void LoadScene(string name) {
            // An unknown name throws here; Unity's LoadScene logs an error instead and loads
            // nothing.
            if (!sceneBuilders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' has no builder");
            // Outside a frame the load happens at once, and the new scene's Awake and OnEnable
            // calls run before this returns; Unity finishes a LoadScene call only on a later
            // frame.
            if (inFrame) { pendingScene = name; return; }
            DoLoad(name);
        }

        static void DoLoad(string name) {
            pendingScene = null;
            foreach (var go in live.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
            touching.Clear();
            currentScene = name;
            sceneBuilders[name]();
            FlushAwake();
        }

        /// <summary>One frame: Awake and Start for what is new, triggers, Update, coroutines and
        /// invokes that are due, then the destroys and scene load of this frame.</summary>
        public static void Step(float deltaTime = 1f / 60f) {
            inFrame = true;
            try {
                Time.Advance(deltaTime);
                FlushAwake();
                foreach (var b in Behaviours().Where(b => !b.started && b.isActiveAndEnabled && b.awoken).ToList()) {
                    if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Call(b, "Start", null);
                }
                Triggers();
                foreach (var b in Behaviours().Where(b => b.started).ToList())
                    if (!b.destroyed && b.isActiveAndEnabled) Call(b, "Update", null);
                foreach (var b in Behaviours().Where(b => b.started).ToList())
                    if (!b.destroyed && b.isActiveAndEnabled) Call(b, "LateUpdate", null);
                // Coroutines resume after LateUpdate here, whereas Unity resumes those waiting on
                // null or a WaitForSeconds after Update and before LateUpdate; a LateUpdate that
                // reads what a coroutine set therefore sees it one frame later here than in Unity.
                RunCoroutines();
                RunInvokes();
                foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList()) {
                    destroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }
            } finally {
                inFrame = false;
            }
            if (pendingScene != null) DoLoad(pendingScene);
        }

        /// <summary>Runs frames until that many seconds have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f) {
            float end = Time.time + seconds - deltaTime * 0.5f;
            while (Time.time < end) Step(deltaTime);
        }

        internal static IEnumerable<GameObject> LiveObjects() => live.Where(g => !g.destroyed);
        static IEnumerable<MonoBehaviour> Behaviours() => live.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>());

        internal static void Register(GameObject go) { live.Add(go); }

        internal static void ComponentAdded(Component c) {
            if (c is MonoBehaviour b && c.gameObject.activeInHierarchy) pendingAwake.Add(b);
            if (c is Camera cam) Camera.allCamerasList.Add(cam);
        }

        static void FlushAwake() {
            while (pendingAwake.Count > 0) {
                var b = pendingAwake[0];
                pendingAwake.RemoveAt(0);
                Awaken(b);
            }
        }

        static void Awaken(MonoBehaviour b) {
            if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake", null);
            if (b.isActiveAndEnabled && !b.destroyed && !b.enabledCalled) {
                b.enabledCalled = true;
                Call(b, "OnEnable", null);
            }
        }

        internal static void Activated(GameObject go) {
            foreach (var t in go.transform.SelfAndDescendants().ToList()) {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                    if (!b.awoken) { pendingAwake.Remove(b); Awaken(b); }
                    else if (b.enabled && !b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable", null); }
                }
            }
        }

        internal static void Deactivated(GameObject go) {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                    foreach (var c in b.coroutines.ToList()) StopCoroutine(c);
                    if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable", null); }
                }
        }

        internal static void Reparented(GameObject go, bool wasActive) {
            if (go.isPrefab) return;
            bool now = go.activeInHierarchy;
            if (wasActive && !now) Deactivated(go);
            if (!wasActive && now) Activated(go);
        }

        internal static void EnabledChanged(Behaviour beh) {
            if (!(beh is MonoBehaviour b) || !b.awoken || b.gameObject.isPrefab) return;
            if (b.isActiveAndEnabled && !b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable", null); }
            else if (!b.isActiveAndEnabled && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable", null); }
        }

        internal static void ScheduleDestroy(Object obj, float delay) { destroyQueue.Add((obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj) {
            if (obj == null) return;
            if (obj is GameObject go) {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList()) {
                    foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                    live.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            } else if (obj is Component c) {
                if (c is Transform) DestroyNow(c.gameObject);
                else { DestroyComponent(c); c.gameObject.components.Remove(c); }
            } else obj.destroyed = true;
        }

        static void DestroyComponent(Component c) {
            if (c.destroyed) return;
            if (c is MonoBehaviour b) {
                foreach (var co in b.coroutines.ToList()) StopCoroutine(co);
                invocations.RemoveAll(i => i.target == b);
                pendingAwake.Remove(b);
                if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable", null); }
                if (b.awoken) Call(b, "OnDestroy", null);
            }
            if (c is Camera cam) Camera.allCamerasList.Remove(cam);
            c.destroyed = true;
        }

        // ---- messages by name ----

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name) {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methodCache[(type, name)] = m;
        }

        /// <summary>Calls the method of that name on the script, if it has one; false if not.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg) {
            var m = Find(b.GetType(), name);
            if (m == null) return false;
            object result = Run(m, b, arg);
            if (result is IEnumerator routine && (name == "Start" || name.StartsWith("On"))) StartCoroutine(b, routine, name);
            return true;
        }

        internal static object Invoke(MonoBehaviour b, string name, object arg) {
            // A name the script lacks throws MissingMethodException when the invoke falls due;
            // Unity logs an error for a missing Invoke method instead of throwing.
            return Run(Find(b.GetType(), name) ?? throw new MissingMethodException(b.GetType().Name, name), b, arg);
        }

        static object Run(MethodInfo m, MonoBehaviour b, object arg) {
            try {
                return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
            } catch (TargetInvocationException e) {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            var c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            owner.coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c) {
            c.done = true;
            c.owner.coroutines.Remove(c);
        }

        static bool Ready(Coroutine c) {
            switch (c.waitingFor) {
                case float until: return Time.time >= until;
                case Coroutine inner: return inner.done;
                default: return true;
            }
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        static void Advance(Coroutine c) {
            while (!c.done) {
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext()) {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { StopCoroutine(c); return; }
                    continue;
                }
                if (c.done) return;
                switch (top.Current) {
                    case WaitForSeconds w: c.waitingFor = Time.time + w.seconds; return;
                    case Coroutine inner: c.waitingFor = inner; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: c.waitingFor = null; return;
                }
            }
        }

        static void RunCoroutines() {
            foreach (var c in live.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).SelectMany(b => b.coroutines).ToList())
                if (!c.done && c.owner.gameObject.activeInHierarchy && Ready(c)) Advance(c);
        }

        internal static void ScheduleInvoke(MonoBehaviour b, string method, float delay) {
            invocations.Add(new Invocation { target = b, method = method, time = Time.time + delay });
        }
        internal static void CancelInvoke(MonoBehaviour b, string method) {
            invocations.RemoveAll(i => i.target == b && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour b, string method) => invocations.Any(i => i.target == b && i.method == method);

        static void RunInvokes() {
            foreach (var i in invocations.Where(i => i.time <= Time.time).ToList()) {
                invocations.Remove(i);
                if (i.target) Invoke(i.target, i.method, null);
            }
        }

        // ---- triggers ----

        /// <summary>Sends OnTriggerEnter, OnTriggerStay and OnTriggerExit to the scripts of both
        /// colliders' objects when their bounds meet, go on meeting and part.</summary>
        static void Triggers() {
            var colliders = live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>())
                .Where(c => c.enabled && !c.destroyed).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    // Overlap of the two world boxes, with either collider a trigger, is enough
                    // here; Unity also needs a Rigidbody on at least one of the objects and tests
                    // the colliders' real shapes, so two spheres whose boxes touch only at a
                    // corner meet here but not in Unity.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList()) {
                touching.Remove((a, b));
                if (a && b) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
                else if (a) Send(a, "OnTriggerExit", b);
                else if (b) Send(b, "OnTriggerExit", a);
            }
            foreach (var (a, b) in now) {
                string message = touching.Add((a, b)) ? "OnTriggerEnter" : "OnTriggerStay";
                Send(a, message, b);
                if (a && b) Send(b, message, a);
            }
        }

        static void Send(Collider self, string message, Collider other) {
            foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!b.destroyed && b.isActiveAndEnabled) Call(b, message, other);
        }

        internal static IEnumerable<Collider> Colliders() =>
            live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed);

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation) {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<object, object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var t in copy.transform.SelfAndDescendants()) {
                t.gameObject.isPrefab = false;
                Register(t.gameObject);
                foreach (var c in t.gameObject.components) ComponentAdded(c);
            }
            foreach (var t in copy.transform.SelfAndDescendants().ToList())
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) { pendingAwake.Remove(b); Awaken(b); }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map) {
            var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed)) {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children) {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map) {
            if (from is Transform ft) {
                var tt = (Transform)to;
                tt.localPosition = ft.localPosition; tt.localRotation = ft.localRotation; tt.localScale = ft.localScale;
                return;
            }
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        static object CopyValue(object v, Dictionary<object, object> map) {
            switch (v) {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            Type type = v.GetType();
            // A public or SerializeField field whose class has no Serializable attribute is
            // shared, so the copy points at the original's object; Unity does not copy such a
            // field, and the clone keeps what its own initializer gave.
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false)) return v;
            object clone = Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(clone, Serialized(f) ? CopyValue(f.GetValue(v), map) : f.GetValue(v));
            return clone;
        }
    }
}
