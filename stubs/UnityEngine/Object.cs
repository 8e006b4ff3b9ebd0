// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, coroutines): the scene is the list of live GameObjects, and engine messages (Awake, Start,
// Update, OnTriggerEnter, SendMessage) reach private methods too, found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null and tests false, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>Clones a GameObject with its components (fields copied) and its children.</summary>
        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be passed here: a component throws InvalidCastException,
            // whereas Unity clones the component's whole object and returns the copy's component.
            return Clone((GameObject)original, null);
        }

        static GameObject Clone(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            if (parent != null) copy.transform.SetParent(parent);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // Fields are copied shallowly, so references in a clone still point at the
                // source's objects, while Unity points references inside the copied hierarchy at
                // their copies.
                Component clone = (Component)c.MemberwiseClone();
                if (clone is MonoBehaviour m) m.ResetRuntimeState();
                copy.Attach(clone);
                // Awake runs as each component is attached, before later components and children
                // exist, and even on an inactive copy; Unity calls it only on active objects, once
                // the whole clone is built.
                Messages.Call(clone, "Awake");
            }
            foreach (Transform child in source.transform.children.ToList())
                Clone(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>
        /// Destruction takes effect at once here; Unity finishes destroying an object only after
        /// the current Update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
                go.transform.SetParent(null);
                GameObject.all.Remove(go);
                foreach (Component c in go.components) c.destroyed = true;
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            if (!ReferenceEquals(o, null)) o.destroyed = true;
        }

        /// <summary>
        /// Does nothing in this stub; Unity keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        /// <summary>The components of that type on active objects.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            return GameObject.all.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            all.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only sets the flag: no OnEnable, OnDisable or first Awake runs, as they would in Unity.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Messages.Call(c, "Awake");
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Camera camera { get { return GetComponent<Camera>(); } }

        /// <summary>Calls the method of that name on every component that has one, the value turned into
        /// its parameter's type.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component takes is dropped silently here, while Unity's default
            // logs an error for it.
            foreach (Component c in components.ToList()) Messages.Call(c, methodName, value);
        }

        /// <summary>
        /// An undefined tag just gives null here, while Unity throws for it.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position, as in the engine.</summary>
        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        internal void SetParent(Transform value)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
            position = world;
            rotation = worldRotation;
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public int childCount { get { return children.Count; } }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class Coroutine
    {
        internal string name;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int lastFrame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal bool started;

        internal void ResetRuntimeState()
        {
            coroutines = new List<Coroutine>();
            started = false;
        }

        /// <summary>Runs the routine at once up to its first yield, as the engine does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            return Begin((IEnumerator)Messages.Find(GetType(), methodName).Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName) { coroutines.RemoveAll(c => c.name == methodName); }

        Coroutine Begin(IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { name = name, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        /// <summary>Resumes the coroutines that are due, once a frame, after Update.</summary>
        internal void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
                if (c.lastFrame < Time.frameCount && Time.time >= c.resumeAt && coroutines.Contains(c)) Resume(c);
        }

        void Resume(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e.InnerException ?? e); more = false; }
            if (!more) { coroutines.Remove(c); return; }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            // Any yield other than WaitForSeconds waits one frame; Unity waits for a yielded
            // coroutine or enumerator to finish.
            c.resumeAt = wait == null ? 0f : Time.time + wait.seconds;
        }
    }

    /// <summary>Delivers engine messages by method name, whatever the method's access.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return cache[(type, name)] = found;
        }

        internal static void Call(Component target, string name, object value = null)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null) return;
            ParameterInfo[] parameters = method.GetParameters();
            Type type = parameters.Length == 0 ? null : parameters[0].ParameterType;
            object[] args = type == null ? null
                : new[] { value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type) };
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }
}
