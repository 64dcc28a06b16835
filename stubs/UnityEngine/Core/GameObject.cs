// Stand-in for the UnityEngine engine (objects and messages); not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool active = true;
        internal bool dying;
        // The scene of a root object (children take their root's); null for assets.
        internal SceneData sceneData;
        // A root object kept out of every scene as a template (the engine's prefab asset).
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            EngineLoop.gameObjects.Add(this);
            transformComponent = new Transform();
            Attach(transformComponent);
            SceneManager.MoveToScene(this, SceneManager.TargetScene);
            if (components != null)
            {
                foreach (Type t in components) AddComponent(t);
            }
        }

        // Built by Instantiate: the transform type of the original, no scene yet, no messages.
        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            EngineLoop.gameObjects.Add(this);
            transformComponent = (Transform)Activator.CreateInstance(transformType, true);
            Attach(transformComponent);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            EngineLoop.components.Add(c);
        }

        public Transform transform { get { return transformComponent; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformComponent; t != null; t = t.parentTransform)
                {
                    if (!t.go.active) return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Scene scene
        {
            get
            {
                SceneData s = RootObject.sceneData;
                return s == null ? default(Scene) : s.Handle;
            }
        }

        internal GameObject RootObject { get { return transformComponent.root.go; } }
        internal bool IsInScene { get { return !destroyed && !RootObject.isAsset; } }
        // Whether the object gets messages: active, in a scene, not being destroyed.
        internal bool IsLive
        {
            get
            {
                if (destroyed || dying || !activeInHierarchy) return false;
                return !RootObject.isAsset;
            }
        }

        public void SetActive(bool value)
        {
            // On a destroyed object this just returns, while in Unity the call throws
            // MissingReferenceException.
            if (active == value || destroyed) return;
            active = value;
            Messages.RefreshTree(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        // ---- components ----

        // Awake and OnEnable run at once when the object is active, as in the engine.
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return ReplaceTransform(type);
            }
            // RequireComponent and DisallowMultipleComponent attributes are not checked here,
            // while Unity adds the required components and refuses a disallowed duplicate.
            Component c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillNulls(c);
            Attach(c);
            Messages.Refresh(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Adding a Transform subtype (RectTransform) replaces the plain Transform and keeps its place.
        Component ReplaceTransform(Type type)
        {
            if (type.IsInstanceOfType(transformComponent)) return transformComponent;
            Transform old = transformComponent;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.CopyPlaceFrom(old);
            components[components.IndexOf(old)] = t;
            t.go = this;
            EngineLoop.components.Add(t);
            old.destroyed = true;
            transformComponent = t;
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in components)
            {
                if (c is T found) results.Add(found);
            }
        }

        // Depth first, this object first; without includeInactive only active objects count.
        void CollectInChildren<T>(bool includeInactive, List<T> into, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    into.Add(found);
                    if (firstOnly) return;
                }
            }
            foreach (Transform child in transformComponent.children)
            {
                if (!includeInactive && !child.go.active) continue;
                child.go.CollectInChildren(includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        void CollectInParent<T>(bool includeInactive, List<T> into, bool firstOnly)
        {
            for (Transform t = transformComponent; t != null; t = t.parentTransform)
            {
                GameObject g = t.go;
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    if (c is T found)
                    {
                        into.Add(found);
                        if (firstOnly) return;
                    }
                }
            }
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(includeInactive, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(includeInactive, list, false);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            var list = new List<T>();
            CollectInParent(false, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInParent(includeInactive, list, false);
            return list.ToArray();
        }

        // ---- messages ----

        // Calls the method on every component of this object (disabled behaviours too); inactive
        // objects get nothing.
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, true, options); }

        bool Deliver(string methodName, object value, bool hasValue)
        {
            if (!IsLive) return false;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || c is Transform) continue;
                if (Messages.Send(c, methodName, value, hasValue)) received = true;
            }
            return received;
        }

        void SendMessage(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = Deliver(methodName, value, hasValue);
            if (!received && options == SendMessageOptions.RequireReceiver && IsLive)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // ---- finding objects (active ones in loaded scenes) ----

        static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (GameObject g in EngineLoop.gameObjects.ToArray())
            {
                if (!g.destroyed && g.IsInScene && g.activeInHierarchy) yield return g;
            }
        }

        /// <summary>
        /// An undefined tag gives null here, while Unity throws a UnityException for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in ActiveObjects())
            {
                if (g.tag == tag) return g;
            }
            return null;
        }
        /// <summary>
        /// An undefined tag gives an empty array here, while Unity throws a UnityException for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject g in ActiveObjects())
            {
                if (g.tag == tag) list.Add(g);
            }
            return list.ToArray();
        }
    }
}
