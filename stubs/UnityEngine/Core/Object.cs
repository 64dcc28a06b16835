// Stand-in for the UnityEngine engine (objects and messages); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { DontSave = 52, HideAndDontSave = 61 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Object
    {
        static int nextId = 1;
        int instanceId;
        internal bool destroyed;
        string objName;

        public virtual string name { get { return objName ?? ""; } set { objName = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            if (instanceId == 0) instanceId = nextId++;
            return instanceId;
        }
        public override int GetHashCode() { return GetInstanceID(); }
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // A destroyed object compares equal to null, as in the engine.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Destroy ----

        // Destroyed at the end of the frame (or after t seconds of scaled time).
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// This stub destroys any object at once with no asset check, unlike Unity, whose
        /// DestroyImmediate refuses to destroy an asset unless allowDestroyingAssets is passed as
        /// true; that argument does not exist here.
        /// </summary>
        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) Messages.DestroyGameObject(go);
            else if (obj is Component c) Messages.DestroyComponent(c);
            else
            {
                obj.destroyed = true;
            }
        }

        // Moves the root object to the scene that single loads leave alone.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component c) go = c.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SceneManagement.SceneManager.MoveToScene(go, SceneManagement.SceneManager.DontDestroyScene);
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false, null, null);
        }
        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, false, null, null);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Instantiate(original, parent, true, position, rotation);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        // ---- Find ----

        // Components on active objects in loaded scenes (disabled behaviours included, as the engine does).
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in EngineLoop.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c) && c.go.IsInScene && c.go.activeInHierarchy) return c;
            }
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }
        // The array's element type is the asked type, so `as T[]` works on the result.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (Component c in EngineLoop.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c) && c.go.IsInScene && c.go.activeInHierarchy) found.Add(c);
            }
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result[i] = found[i];
            return result;
        }
    }
}
