// Stand-in for the UnityEngine engine (message dispatch and component life cycle); not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Finds message methods (private too) by reflection, cached per type, and runs the life cycle:
    // Awake when the object is first active, OnEnable/OnDisable as the component or its object
    // switches, OnDestroy when destroyed.
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // While > 0 (a scene is being built) Awake/OnEnable wait; everything is brought up to date after.
        internal static int suspended;

        // All methods of that name on the type, most derived first, one per signature.
        static MethodInfo[] Find(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                cache[type] = byName;
            }
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    if (m.GetParameters().Length > 1) continue;
                    bool shadowed = false;
                    foreach (MethodInfo have in list)
                    {
                        if (SameParameters(have, m)) { shadowed = true; break; }
                    }
                    if (!shadowed) list.Add(m);
                }
            }
            found = list.ToArray();
            byName[name] = found;
            return found;
        }

        static bool SameParameters(MethodInfo a, MethodInfo b)
        {
            ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
            if (pa.Length != pb.Length) return false;
            for (int i = 0; i < pa.Length; i++)
            {
                if (pa[i].ParameterType != pb[i].ParameterType) return false;
            }
            return true;
        }

        internal static bool Has(Object target, string name)
        {
            return Find(target.GetType(), name).Length > 0;
        }

        // Picks the overload that takes the argument (or none), as the engine does.
        static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
        {
            MethodInfo none = null;
            foreach (MethodInfo m in Find(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (none == null) none = m; continue; }
                if (!hasArg) continue;
                Type pt = ps[0].ParameterType;
                if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) return m;
            }
            return none;
        }

        // Calls the message if the target has it. Exceptions are logged, as the engine does, and
        // do not stop the frame. Returns whether a receiver was found.
        internal static bool Send(Object target, string name)
        {
            return Send(target, name, null, false);
        }

        internal static bool Send(Object target, string name, object arg, bool hasArg)
        {
            bool found;
            object result = Call(target, name, arg, hasArg, out found);
            // A message written as a coroutine (IEnumerator Start() ...) runs as one.
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb != null && name != "Awake" && name != "OnEnable" && name != "OnDisable" && name != "OnDestroy")
            {
                mb.StartCoroutine(routine);
            }
            return found;
        }

        // Calls the method and gives back what it returned (null if missing or it threw).
        internal static object CallForResult(Object target, string name, object arg, bool hasArg)
        {
            bool found;
            return Call(target, name, arg, hasArg, out found);
        }

        static object Call(Object target, string name, object arg, bool hasArg, out bool found)
        {
            MethodInfo m = Pick(target.GetType(), name, arg, hasArg);
            found = m != null;
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return null;
        }

        internal static bool IsEnabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || b.enabledFlag;
        }

        // Brings one component up to date with its object's state: Awake once when the object is
        // first active, then OnEnable or OnDisable when the wanted state differs.
        internal static void Refresh(Component c)
        {
            if (suspended > 0 || c.destroyed || c.dying || c.go == null) return;
            GameObject go = c.go;
            if (go.IsLive && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool want = !c.destroyed && !c.dying && go.IsLive && IsEnabled(c);
            if (want && !c.onEnableCalled)
            {
                c.onEnableCalled = true;
                if (!c.started) EngineLoop.pendingStart.Add(c);
                Send(c, "OnEnable");
            }
            else if (!want && c.onEnableCalled)
            {
                c.onEnableCalled = false;
                Send(c, "OnDisable");
            }
            // Coroutines stop when the object is deactivated (not when the behaviour is disabled).
            if (!go.IsLive && c is MonoBehaviour mb && !c.destroyed)
            {
                Coroutines.StopAll(mb);
            }
        }

        // Refreshes an object and its children, parents first.
        internal static void RefreshTree(GameObject go)
        {
            if (suspended > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go != null) RefreshTree(child.go);
            }
        }

        // Full destruction of an object tree: OnDisable on all, then OnDestroy on all that woke.
        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed || go.dying) return;
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree) g.dying = true;
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray()) Disable(c);
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                }
            }
            Transform t = go.transform;
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
            t.parentTransform = null;
            if (go.sceneData != null) go.sceneData.roots.Remove(go);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components) Finish(c);
                g.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.go, into);
        }

        static void Disable(Component c)
        {
            if (c.onEnableCalled)
            {
                c.onEnableCalled = false;
                Send(c, "OnDisable");
            }
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                Invokes.CancelAll(mb);
            }
            c.destroyed = true;
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed || c.dying) return;
            if (c is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            c.dying = true;
            Disable(c);
            if (c.awoken) Send(c, "OnDestroy");
            if (c.go != null) c.go.components.Remove(c);
            Finish(c);
        }
    }
}
