// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): the life cycle, coroutines, Invoke, deferred Destroy, DontDestroyOnLoad and the
// deep copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed, dying;
        [NonSerialized] string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// The type appears by its short name, as in Cube (GameObject), where Unity writes the full
        /// name, as in Cube (UnityEngine.GameObject).
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        /// <summary>Marks the object; it goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) { obj.dying = true; Engine.toDestroy.Add(obj); }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => !g.dying && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool loading = Engine.loading;
            Engine.loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            finally { Engine.loading = loading; }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            if (!loading && copy.activeSelf) GameObject.Activate(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, null) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            foreach (var c in source.components)
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>
        /// Copies what the engine serializes: every field of the engine's own types, and the public or
        /// [SerializeField] fields of the game's. References inside the copied hierarchy point at the copies.
        /// </summary>
        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (var t = source.GetType(); t != typeof(Object) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out var copy)) return copy;
            var type = value.GetType();
            if (value is Object || value is string || type.IsValueType) return value;
            if (value is Array array)
            {
                var result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && type.IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (var item in list) result.Add(CopyValue(item, map));
                return result;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly)
            {
                var result = Activator.CreateInstance(type, true);
                CopyFields(value, result, map);
                return result;
            }
            // Any other reference, such as a Dictionary or a class without [Serializable], is
            // handed over as the same object, so source and copy share it. Unity does not
            // serialize such fields, and a clone keeps its own initial value for them.
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true, persistent;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            // Passing null, as the deep copy does, leaves the object with no Transform until one
            // is attached, unlike Unity, where every GameObject is created with a Transform.
            if (components == null) return;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal Component Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type, true));
            if (!Engine.loading && activeInHierarchy && c is Behaviour b) b.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Every parent is searched, active or not, unlike Unity's GetComponentInParent without
        /// includeInactive, which returns components on active objects only.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components.OfType<T>()) return c;
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            void Walk(GameObject go)
            {
                if (!includeInactive && !go.activeInHierarchy) return;
                found.AddRange(go.components.OfType<T>());
                foreach (var child in go.transform.children) Walk(child.gameObject);
            }
            Walk(this);
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (Engine.loading || was == activeInHierarchy) return;
            if (value) Activate(this); else Deactivate(this);
        }

        public static GameObject Find(string name) => Engine.Find(name, false);

        /// <summary>Calls the named method on every MonoBehaviour here, enabled or not.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no behaviour handles is dropped silently here, while Unity's
            // SendMessage by default logs an error when there is no receiver.
            foreach (var b in components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName, value);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is Behaviour b) b.Wake();
            }
            foreach (var child in go.transform.children.ToArray())
                if (go.activeInHierarchy && child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToArray()) b.Sleep(true);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        [NonSerialized] internal bool awoken, enableCalled, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (value) { if (awoken && owner.activeInHierarchy) Wake(); }
                else Sleep(false);
            }
        }

        /// <summary>Awake once, then OnEnable when enabled, as activation does.</summary>
        internal void Wake()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            if (isEnabled && !enableCalled && !destroyed && owner.activeInHierarchy) { enableCalled = true; Call("OnEnable"); }
        }

        internal void Sleep(bool deactivating)
        {
            if (deactivating && this is MonoBehaviour m) m.StopAllCoroutines();
            if (enableCalled) { enableCalled = false; Call("OnDisable"); }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Sends an engine message: a method of that name, public or not, here or in a base class.</summary>
        internal bool Call(string name, object arg = null)
        {
            var type = GetType();
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                methods[(type, name)] = m;
            }
            if (m == null) return false;
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal List<(string method, float time, float rate)> invokes = new List<(string, float, float)>();

        public static void print(object message) => Debug.Log(message);

        /// <summary>
        /// This starts even when the object is inactive, unlike Unity, which refuses and logs an
        /// error for a coroutine on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.root == routine)) c.done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in coroutines) c.done = true; }

        public void Invoke(string methodName, float time) => invokes.Add((methodName, time, 0));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, time, repeatRate));
        public void CancelInvoke() => invokes.Clear();

        /// <summary>Runs the invokes that are due, then resumes the coroutines that are ready.</summary>
        internal void RunTimers()
        {
            for (int i = 0; i < invokes.Count; i++)
            {
                var (method, time, rate) = invokes[i];
                time -= Time.deltaTime;
                invokes[i] = (method, time + (time <= 1e-4f && rate > 0 ? rate : 0), rate);
                if (time > 1e-4f) continue;
                if (rate <= 0) invokes.RemoveAt(i--);
                Call(method);
            }
            if (!owner.activeInHierarchy) return;
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.frame == Engine.frame || c.waitFor != null && !c.waitFor.done) continue;
                if ((c.wait -= Time.deltaTime) > 1e-4f) continue;
                c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator root;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float wait;
        internal Coroutine waitFor;
        internal bool done;
        internal int frame;

        internal void Step()
        {
            waitFor = null;
            wait = 0;
            frame = Engine.frame;
            while (stack.Count > 0 && !done)
            {
                var e = stack.Peek();
                try
                {
                    if (!e.MoveNext()) { stack.Pop(); continue; }
                }
                catch (Exception ex) { Debug.LogException(ex); break; }
                switch (e.Current)
                {
                    case WaitForSeconds w: wait = w.seconds; return;
                    case Coroutine c: waitFor = c; return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    default: return;
                }
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
