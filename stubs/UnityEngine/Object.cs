// Stand-in for the Unity engine: Object (Instantiate, Destroy), GameObject, Component, Behaviour,
// MonoBehaviour and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        /// <summary>
        /// Only the same instance counts as equal here, while Unity's Equals treats a destroyed
        /// object as equal to null, as its == does.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        /// <summary>
        /// Two different destroyed objects compare equal here; in Unity they differ unless they are
        /// the same instance, and a destroyed object equals only null.
        /// </summary>
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || Dead(a) && Dead(b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        public static Object Instantiate(Object original) { return Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        public static void Destroy(Object obj)
        {
            if (obj) EngineHost.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        // Copies the hierarchy of a GameObject (or of a Component's GameObject) the way Unity does;
        // the copy keeps the original's world position and rotation and wakes at once when active.
        static Object Clone(Object original)
        {
            GameObject src = original as GameObject;
            if (ReferenceEquals(src, null) && original is Component) src = ((Component)original).gameObject;
            if (ReferenceEquals(src, null))
            {
                // An object outside any GameObject hierarchy gets a shallow copy of every field,
                // serialized or not, whereas Unity copies only its serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var sources = new List<Component>();
            GameObject root = CloneTree(src, null, map, sources);
            foreach (Component c in sources) CopyFields(c, map[c], map);
            root.transform.m_Pos = src.transform.position;
            root.transform.m_Rot = src.transform.rotation;
            root.name = src.name + "(Clone)";
            if (EngineHost.hold == 0 && root.activeSelf) EngineHost.Wake(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
        {
            Transform st = src.transform;
            GameObject go = new GameObject(src.name, st is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.layer = src.layer;
            go.tag = src.tag;
            go.m_Active = src.m_Active;
            Transform t = go.transform;
            t.m_Pos = st.m_Pos;
            t.m_Rot = st.m_Rot;
            t.m_Scale = st.m_Scale;
            if (st is RectTransform) ((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
            if (!ReferenceEquals(parent, null))
            {
                t.m_Parent = parent;
                parent.children.Add(t);
            }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c == st) continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(d);
                map[c] = d;
                sources.Add(c);
            }
            foreach (Transform child in st.children) CloneTree(child.gameObject, t, map, sources);
            return go;
        }

        // Unity's copy rules: engine types copy all their state; scripts copy public or
        // [SerializeField] fields. Arrays, lists and [Serializable] classes are copied deep, and
        // references into the copied hierarchy point at the copy.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    object v;
                    if (CopyValue(f.GetValue(src), f.FieldType, map, out v)) f.SetValue(dst, v);
                }
            }
            if (src is Behaviour) ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
        }

        static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = v as Object, m;
                if (!ReferenceEquals(o, null) && map.TryGetValue(o, out m)) result = m;
                return true;
            }
            if (v == null || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList from = (IList)v;
                IList to = type.IsArray ? Array.CreateInstance(e, from.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < from.Count; i++)
                {
                    object x = from[i];
                    if (x != null && !CopyValue(x, e, map, out x)) return false;
                    if (type.IsArray) to[i] = x; else to.Add(x);
                }
                result = to;
                return true;
            }
            bool serializable = type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System"));
            // A [Serializable] or UnityEngine struct is copied whole, so an Object reference
            // inside it keeps pointing at the original instead of being redirected to the copy as
            // Unity does.
            if (type.IsValueType) return serializable || type.Namespace == "UnityEngine";
            if (!serializable) return false;
            result = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, result, map);
            return true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform m_Transform;
        internal bool m_Active = true, isAsset, keep;

        /// <summary>
        /// Any int is stored here; Unity's layer setter rejects values outside 0 to 31 with an
        /// error.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// in the project is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(m_Transform);
            EngineHost.objects.Add(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy { get { return m_Active && (ReferenceEquals(m_Transform.m_Parent, null) || m_Transform.m_Parent.gameObject.activeInHierarchy); } }

        // Scene object, not destroyed, active in the hierarchy.
        internal bool IsLive { get { return !destroyed && !isAsset && activeInHierarchy; } }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            EngineHost.ActiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
            if (c is MonoBehaviour && !isAsset) EngineHost.behaviours.Add((MonoBehaviour)c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (EngineHost.hold == 0 && IsLive) c.SetLive(true);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T) list.Add((T)(object)c);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, list);
        }

        // Calls the method on every script of this object, enabled or not; inactive objects get no
        // messages.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (Component c in components.ToArray())
                {
                    object result;
                    if (c is MonoBehaviour && EngineHost.Call(c, methodName, value, out result)) found = true;
                }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool live;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        // The object became (or stopped being) active in a scene.
        internal void SetLive(bool value)
        {
            if (live == value) return;
            live = value;
            OnLive(value);
        }

        internal virtual void OnLive(bool value) { }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true, awoken, onEnabled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!live) return;
                if (value && !onEnabled)
                {
                    onEnabled = true;
                    Message("OnEnable");
                }
                else if (!value && onEnabled)
                {
                    onEnabled = false;
                    Message("OnDisable");
                }
            }
        }

        internal virtual void Message(string method) { }

        internal override void OnLive(bool value)
        {
            if (value)
            {
                if (!awoken)
                {
                    awoken = true;
                    Message("Awake");
                }
                if (m_Enabled && live && !onEnabled && !destroyed)
                {
                    onEnabled = true;
                    Message("OnEnable");
                }
            }
            else if (onEnabled)
            {
                onEnabled = false;
                Message("OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void Message(string method)
        {
            object result;
            EngineHost.Call(this, method, null, out result);
        }

        internal override void OnLive(bool value)
        {
            base.OnLive(value);
            if (!value) StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object routine;
            if (!EngineHost.Call(this, methodName, value, out routine) || !(routine is IEnumerator))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Start((IEnumerator)routine, methodName);
        }

        Coroutine Start(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Begin(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Coroutine.all)
                if (c.owner == this && c.method == methodName) c.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Coroutine.all)
                if (c.owner == this && c.routine == routine) c.done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutine.all)
                if (c.owner == this) c.done = true;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name and order are dropped; in Unity they place the script in the editor's Add
        /// Component menu.
        /// </summary>
        public AddComponentMenu(string menuName) { }
        public AddComponentMenu(string menuName, int order) { }
    }
}
