// Stand-in for Unity's UnityEngine object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform).
// Not Unity: only the members the game calls, with Unity's null semantics and message timing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>
        /// The clone gets new components of the same types with their default field values, so no
        /// field values are copied as Unity copies them. Passing a Component returns the new
        /// GameObject, not its matching component as in Unity.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var go = original as GameObject ?? ((Component)original).gameObject;
            return go.Clone(null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is ignored here, unlike Unity, which sets it on the clone.
            var go = (GameObject)Instantiate(original);
            go.transform.position = position;
            return go;
        }

        /// <summary>
        /// This finds only registered behaviours, including those on inactive GameObjects or
        /// disabled ones. Unity also returns other Object types such as Transform and GameObject,
        /// and by default leaves out inactive objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object { return PlayerLoop.Live<T>(); }

        public static void Destroy(Object obj) { if (!(obj is null)) PlayerLoop.Destroy(obj); }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            obj.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isTemplate;
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            var before = All().Where(b => b.gameObject.activeInHierarchy).ToList();
            activeSelf = value;
            if (isTemplate) return;
            if (value) foreach (var b in All()) { if (b.gameObject.activeInHierarchy) b.Activate(); }
            else foreach (var b in before) if (b.enabled) b.Send("OnDisable");
        }

        private IEnumerable<Behaviour> All() { return GetComponentsInChildren<Behaviour>(true); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string typeName)
        {
            return AddComponent(typeof(Object).Assembly.GetType("UnityEngine." + typeName) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (!isTemplate && c is Behaviour b)
            {
                PlayerLoop.Register(b);
                if (activeInHierarchy) b.Activate();
            }
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            components.Remove(c);
            if (c is Behaviour b) PlayerLoop.Unregister(b, activeInHierarchy);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(components.OfType<T>());
            foreach (var child in transform.children.ToList()) child.gameObject.Collect(list, includeInactive);
        }

        internal GameObject Clone(Transform parent)
        {
            var go = new GameObject(parent == null ? name + "(Clone)" : name) { layer = layer, activeSelf = activeSelf };
            go.transform.parent = parent;
            go.transform.localPosition = transform.localPosition;
            go.transform.localScale = transform.localScale;
            foreach (var c in components.Where(c => !(c is Transform))) go.AddComponent(c.GetType());
            foreach (var child in transform.children) child.gameObject.Clone(go.transform);
            return go;
        }

        internal void DestroyNow()
        {
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
            foreach (var c in components.ToList())
            {
                if (c is Behaviour b) PlayerLoop.Unregister(b, activeInHierarchy);
                c.destroyed = true;
            }
            transform.parent = null;
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject.activeInHierarchy && awoken && !gameObject.isTemplate) Send(value ? "OnEnable" : "OnDisable");
            }
        }

        internal void Activate()
        {
            if (!awoken) { awoken = true; Send("Awake"); }
            if (enabled && !destroyed) Send("OnEnable");
        }

        internal virtual void Send(string message, params object[] args) { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void Send(string message, params object[] args) { PlayerLoop.Send(this, message, args); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                var world = position;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (_parent != null) _parent.children.Add(this);
                position = world;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Only the z Euler angle rotates the point here, as a 2D turn, whereas Unity applies the
        /// full 3D rotation of each parent.
        /// </summary>
        private Vector3 TransformPoint(Vector3 p)
        {
            var scaled = new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            float a = localEulerAngles.z * Mathf.Deg2Rad, cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            return position + new Vector3(scaled.x * cos - scaled.y * sin, scaled.x * sin + scaled.y * cos, scaled.z);
        }

        private Vector3 InverseTransformPoint(Vector3 p)
        {
            var d = p - position;
            float a = -localEulerAngles.z * Mathf.Deg2Rad, cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            var r = new Vector3(d.x * cos - d.y * sin, d.x * sin + d.y * cos, d.z);
            return new Vector3(Div(r.x, localScale.x), Div(r.y, localScale.y), Div(r.z, localScale.z));
        }

        private static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
    }
}
