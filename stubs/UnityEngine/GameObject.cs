// Stands in for UnityEngine.GameObject (Unity engine): components, activation, tags, lookup, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        // True on the root of an object made by EngineHost.CreatePrefab: it and its children live outside the scene.
        internal bool prefab;
        internal bool dontDestroyOnLoad;
        bool _activeSelf = true;
        Transform _transform;

        /// <summary>
        /// Any string is taken here; Unity throws a UnityException when the tag is not defined in
        /// the project's tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here; Unity logs an error and leaves the layer unchanged for a value
        /// outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool isPrefab)
        {
            this.name = name;
            prefab = isPrefab;
            _transform = new Transform();
            Attach(_transform);
            Scheduler.objects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = _transform.parent;
                return _activeSelf && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
            }
        }

        // In the scene (not a prefab asset) and not destroyed: only such objects get messages.
        internal bool IsLive
        {
            get { return !destroyed && !_transform.root.gameObject.prefab; }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy && IsLive)
            {
                Scheduler.ActivationChanged(this, !was);
            }
        }

        internal void SetActiveSilently(bool value)
        {
            _activeSelf = value;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Components named by [RequireComponent] on the type are added first when missing, as in Unity.
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.required) == null)
                {
                    AddComponent(r.required);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Scheduler.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> list = new List<T>();
            Collect(_transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list) where T : Component
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in t.gameObject.components)
            {
                if (c is T)
                {
                    list.Add((T)c);
                }
            }
            foreach (Transform child in t.children)
            {
                Collect(child, includeInactive, list);
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Scheduler.SendMessage(this, methodName, value, options);
        }

        public static GameObject Find(string name)
        {
            return Scheduler.Find(name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws a UnityException.
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Scheduler.objects)
            {
                if (go.tag == tag && go.IsLive && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        // Unity 4's shortcut properties: GetComponent of the engine's component types.
        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }
    }
}
