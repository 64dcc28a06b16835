// Stand-in for the UnityEngine engine (Instantiate by the serialization rule); not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Copies an object tree with its components. Fields are copied as the engine serializes them:
    // public and [SerializeField] instance fields (not [NonSerialized], static, readonly or other
    // private ones), arrays and List<T> and [Serializable] classes/structs deep-copied; references
    // to objects inside the copied tree are pointed at the copies, others stay.
    internal static class Cloner
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject sourceGo = original as GameObject;
            if (sourceGo == null && original is Component comp) sourceGo = comp.gameObject;
            if (sourceGo == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CloneTree(sourceGo, map, pairs);
            copy.name = sourceGo.name + "(Clone)";
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);

            // Place it: by the given position/rotation, else where the original is (world space or
            // local to the new parent).
            Transform src = sourceGo.transform, t = copy.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            else
            {
                SceneManagement.SceneManager.MoveToScene(copy, null);
            }
            t.localScale = src.localScale;
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent == null || worldSpace)
            {
                t.position = src.position;
                t.rotation = src.rotation;
            }
            else
            {
                t.localPosition = src.localPosition;
                t.localRotation = src.localRotation;
            }

            // Awake/OnEnable run now, once the whole copy exists.
            Messages.RefreshTree(copy);
            if (original is Component)
            {
                Object result;
                return map.TryGetValue(original, out result) ? result : null;
            }
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.transform.GetType(), src.name);
            dst.active = src.active;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;
            map[src.transform] = dst.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, dst.transform));
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;

            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                dst.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.children)
            {
                if (child.go.destroyed) continue;
                GameObject childCopy = CloneTree(child.go, map, pairs);
                childCopy.transform.parentTransform = dst.transform;
                dst.transform.children.Add(childCopy.transform);
            }
            return dst;
        }

        // Instantiate of something that is not in the object tree (a ScriptableObject, a material...).
        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Create(original.GetType());
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { { original, copy } };
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static object Create(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            CopyFields(src, dst, map, 0);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
            }
        }

        // A new component's serialized fields that hold nothing get what the engine's serializer
        // gives them: an empty string, array or list, or a new serializable object (UnityEvent...).
        internal static void FillNulls(object target, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (depth < MaxDepth && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(t);
                    if (!(value is IList)) FillNulls(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                // The engine's own bookkeeping in the core classes is never serialized.
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            }
            // This stub never copies a field whose type is an interface or abstract, and it
            // ignores [SerializeReference]. Unity serializes a [SerializeReference] field by
            // reference, keeping its concrete type and a null.
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            string ns = t.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System.")) return false;
            if (ns == "UnityEngine" || ns.StartsWith("UnityEngine.")) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null in the copy in this stub. Unity's serializer turns a null
            // string, array or list field into an empty one, and a null field of a serializable
            // class into a new instance, so after an Instantiate in Unity those fields are not
            // null.
            if (value == null) return null;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string) return value;

            if (value is Object obj)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            if (depth >= MaxDepth) return null;

            if (type.IsArray)
            {
                Array from = (Array)value;
                Array to = Array.CreateInstance(type.GetElementType(), from.Length);
                for (int i = 0; i < from.Length; i++)
                {
                    to.SetValue(CopyValue(from.GetValue(i), type.GetElementType(), map, depth + 1), i);
                }
                return to;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList from = (IList)value;
                IList to = (IList)Activator.CreateInstance(type, from.Count);
                Type element = type.GetGenericArguments()[0];
                foreach (object item in from) to.Add(CopyValue(item, element, map, depth + 1));
                return to;
            }

            // A serializable struct of plain values is already copied by boxing.
            if (type.IsValueType && IsPlainValue(type)) return value;

            // A plain serializable class or struct: a new one with its serialized fields copied.
            object copy = type.IsValueType ? RuntimeHelpers.GetObjectValue(value) : Create(type);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        // A struct whose serialized fields are only numbers, enums, strings or such structs (Vector3, Color...).
        static bool IsPlainValue(Type type)
        {
            bool plain;
            if (plainCache.TryGetValue(type, out plain)) return plain;
            plainCache[type] = true;
            plain = true;
            foreach (FieldInfo f in SerializedFields(type))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string)) continue;
                if (ft.IsValueType && IsPlainValue(ft)) continue;
                plain = false;
                break;
            }
            plainCache[type] = plain;
            return plain;
        }
    }
}
