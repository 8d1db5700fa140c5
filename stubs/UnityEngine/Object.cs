// Stands in for the Unity engine (UnityEngine): Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with the parent-child hierarchy, world and local transforms, active flags, tags, layers,
// components, Instantiate (a clone of the whole tree, with references inside it pointed at the clones),
// Destroy and the lifecycle messages the engine sends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public enum Space { World, Self }

    public class Object
    {
        public string name;
        internal bool m_destroyed;
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        public int GetInstanceID() { return m_id; }

        static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
        public override int GetHashCode() { return m_id; }
        /// <summary>
        /// Gives the short type name, as "Cube (GameObject)"; Unity writes the type name with its
        /// namespace, as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
        /// <summary>Deferred to the end of the frame, as the engine does.</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (obj) Engine.QueueDestroy(obj, Time.time + t); }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>A new instance; its OnEnable runs as the engine would run it.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            // Only a parameterless OnEnable is run here; Unity also sends Awake to a new
            // ScriptableObject before OnEnable.
            MethodInfo m = Engine.FindMethod(type, "OnEnable");
            if (m != null && m.GetParameters().Length == 0) m.Invoke(o, null);
            return o;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        internal bool m_isPrefab;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.m_gameObject = this;
            m_components.Add(transform);
            Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy { get { return m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>The old engine's flag: sets this object only, not its children.</summary>
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            var before = Engine.ActiveStates(this);
            m_activeSelf = value;
            Engine.ActiveChanged(before);
        }
        public void SetActiveRecursively(bool state)
        {
            var before = Engine.ActiveStates(this);
            SetSelfRecursively(transform, state);
            Engine.ActiveChanged(before);
        }
        static void SetSelfRecursively(Transform t, bool state)
        {
            t.gameObject.m_activeSelf = state;
            foreach (Transform c in t.m_children.ToArray()) SetSelfRecursively(c, state);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public Component[] GetComponents(Type type)
        {
            return m_components.FindAll(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
        }
        public Component GetComponentInChildren(Type type)
        {
            if (activeInHierarchy) { Component c = GetComponent(type); if (c != null) return c; }
            foreach (Transform child in transform.m_children)
            {
                Component c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var list = new List<T>();
            CollectInChildren(transform, list);
            return list.ToArray();
        }
        static void CollectInChildren<T>(Transform t, List<T> list) where T : Component
        {
            // Components on inactive objects are collected too, whereas Unity's
            // GetComponentsInChildren without includeInactive leaves them out.
            foreach (Component c in t.gameObject.m_components) if (!c.m_destroyed && c is T) list.Add((T)c);
            foreach (Transform child in t.m_children) CollectInChildren(child, list);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws a
            // UnityException.
            foreach (GameObject go in Engine.SceneObjects()) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>Finds an active object by name anywhere in the scene.</summary>
        public static GameObject Find(string name)
        {
            // A name containing '/' is matched whole against each object's name here, where Unity
            // reads it as a path through the hierarchy.
            foreach (GameObject go in Engine.SceneObjects()) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken, m_started;
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public new string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
        public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
        public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
        public Renderer renderer { get { return m_gameObject.renderer; } }
        public Collider collider { get { return m_gameObject.collider; } }
        public AudioSource audio { get { return m_gameObject.audio; } }
        public Animation animation { get { return m_gameObject.animation; } }
        public Camera camera { get { return m_gameObject.camera; } }
        public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }
        public void SendMessage(string methodName) { Engine.SendMessage(m_gameObject, methodName, null); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(m_gameObject, methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_gameObject != null && m_gameObject.activeInHierarchy && m_awoken)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal bool m_done;
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout = true;
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null));
        }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        /// <summary>Calls the named method after the delay in game time.</summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                var before = Engine.ActiveStates(gameObject);
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null) value.m_children.Add(this);
                // Only world position and rotation are kept on reparenting; Unity also changes
                // localScale so that the world scale stays as close as it can.
                position = p; rotation = r;
                Engine.ActiveChanged(before);
            }
        }
        internal void SetParentLocal(Transform value)
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = value;
            if (value != null) value.m_children.Add(this);
        }
        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
        public void DetachChildren() { foreach (Transform c in m_children.ToArray()) c.parent = null; }
        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }
        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
        }
    }
}
