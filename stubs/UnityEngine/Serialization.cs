// Stand-in for the Unity engine's serializer: what Instantiate copies and what the loader fills in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity keeps: public or [SerializeField], of a type it can store.</summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    if (IsStorable(f.FieldType))
                        fields.Add(f);
                }
            }
            cached = fields.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        static bool IsStorable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            // Unity does not store an array or list whose elements are themselves arrays or lists;
            // this stub accepts them when the innermost type is storable.
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsStorable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsStorable(type.GetGenericArguments()[0]);
            return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsAbstract;
        }

        static bool IsPlainClass(Type type) =>
            type.IsClass && type != typeof(string) && !type.IsArray && !typeof(Object).IsAssignableFrom(type) && !type.IsGenericType;

        /// <summary>Gives every empty serialized field what Unity's loader gives it: an empty string, list or
        /// array, or a new instance of a serializable class.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (type == typeof(string))
                        value = string.Empty;
                    else if (type.IsArray)
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (type.IsGenericType)
                        value = Activator.CreateInstance(type);
                    else if (IsPlainClass(type))
                        value = Activator.CreateInstance(type, true);
                    else
                        continue;
                    f.SetValue(target, value);
                }
                if (IsPlainClass(type))
                    FillDefaults(value, depth + 1);
            }
        }

        /// <summary>Clones the object's whole hierarchy with its components' serialized fields; references
        /// inside the clone point into the clone.</summary>
        internal static Object Instantiate(Object original, (Vector3 position, Quaternion rotation)? pose)
        {
            GameObject source = original is Component component ? component.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, map);
            }
            if (pose.HasValue)
            {
                clone.transform.localPosition = pose.Value.position;
                clone.transform.localRotation = pose.Value.rotation;
            }
            Engine.Adopt(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform from = source.transform;
            Transform to = from is RectTransform rect ? new RectTransform { sizeDelta = rect.sizeDelta } : new Transform();
            var go = new GameObject(source.name, to) { layer = source.layer, activeSelfValue = source.activeSelfValue };
            to.localPositionValue = from.localPositionValue;
            to.localRotationValue = from.localRotationValue;
            to.localScaleValue = from.localScaleValue;
            map[source] = go;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in from.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentTransform = to;
                to.children.Add(childClone.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CloneValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        listCopy.Add(CloneValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false))
                return value;
            object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
