// Part of the Unity engine stand-in: Object.Instantiate. A GameObject is copied with its children and
// components: of a script, the fields Unity serializes (public, of a serializable type); of an engine
// component, every field but [NonSerialized] ones. References into the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject source = go ?? comp.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> copied = new List<Component>();
            GameObject copy = CopyTree(source.transform, map, copied);
            foreach (Component c in copied)
            {
                CopyFields(c, map[c], c.GetType(), map);
            }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = position.HasValue ? rotation : source.transform.rotation;
            Scheduler.WakeTree(copy);
            return go != null ? copy : (Object)map[comp];
        }

        // New objects and blank components for the tree; the original components are listed for the field copy.
        static GameObject CopyTree(Transform source, Dictionary<object, object> map, List<Component> copied)
        {
            GameObject from = source.gameObject;
            GameObject to = new GameObject(from.name);
            to.tag = from.tag;
            to.layer = from.layer;
            to.SetActiveSilently(from.activeSelf);
            Transform t = to.transform;
            t.localPosition = source.localPosition;
            t.localRotation = source.localRotation;
            t.localScale = source.localScale;
            map[from] = to;
            map[source] = t;
            foreach (Component c in from.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)n).enabledField = b.enabledField;
                }
                to.Attach(n);
                Scheduler.Register(n);
                map[c] = n;
                copied.Add(c);
            }
            foreach (Transform child in source.children)
            {
                Transform ct = CopyTree(child, map, copied).transform;
                ct.SetParentSilently(t);
            }
            return to;
        }

        static bool IsEngine(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        // The fields Instantiate copies, from the type down to (not into) the stand-in's core classes.
        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    // A script's field must be public here, so a private field marked
                    // [SerializeField] is not copied and keeps its constructor's value in the
                    // clone; Unity copies such a field.
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (IsEngine(t) || (f.IsPublic && !f.IsInitOnly && Serialized(f.FieldType))))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        // Whether Unity serializes a script's field of this type.
        static bool Serialized(Type t)
        {
            // Every value type passes, so a public field of a custom struct not marked
            // [Serializable] is copied here, while Unity leaves it at the value the new
            // component's constructor gives it.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // A jagged array such as int[][] or a List<List<int>> passes these checks and is
            // copied here; Unity does not serialize a collection of collections, so its clone
            // keeps the constructor's value for such a field.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serialized(t.GetGenericArguments()[0]);
            }
            return t.IsClass && IsSerializableClass(t);
        }

        // A script's own class marked [Serializable] (not a library collection, not a delegate).
        static bool IsSerializableClass(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(type))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
            {
                return value;
            }
            object copy;
            if (map.TryGetValue(value, out copy))
            {
                return copy;
            }
            if (value is Object)
            {
                return value;
            }
            Type type = value.GetType();
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array a = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = a;
                for (int i = 0; i < array.Length; i++)
                {
                    a.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return a;
            }
            IList list = value as IList;
            if (list != null && type.IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(type);
                map[value] = l;
                foreach (object item in list)
                {
                    l.Add(CopyValue(item, map));
                }
                return l;
            }
            IDictionary dict = value as IDictionary;
            if (dict != null && type.IsGenericType)
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(type);
                map[value] = d;
                foreach (DictionaryEntry e in dict)
                {
                    d.Add(CopyValue(e.Key, map), CopyValue(e.Value, map));
                }
                return d;
            }
            if (IsEngine(type) || IsSerializableClass(type))
            {
                object o = type.GetConstructor(Declared, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                // The copy is recorded before its fields are filled, so fields that shared one
                // plain object share one copy and a cycle ends; Unity serializes a [Serializable]
                // object inline, giving each field its own copy.
                map[value] = o;
                CopyFields(value, o, type, map);
                return o;
            }
            return value;
        }
    }
}
