// Stand-in for Unity's Instantiate: copies what Unity serializes (public and [SerializeField]
// fields: values, Unity objects, [Serializable] classes, arrays, lists, dictionaries) onto fresh
// instances, and points references inside the copied hierarchy at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Copy(so, copy, new Dictionary<Object, Object>(), 0);
                copy.name = so.name + "(Clone)";
                return (T)(Object)copy;
            }
            var source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.HoldWake++;
            GameObject root;
            try
            {
                root = CloneTree(source, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    Copy(pair.Key, pair.Value, map, 0);
                }
                root.name = source.name + "(Clone)";
                root.transform.SetParent(parent, false);
                if (parent == null) Engine.Move(root, Engine.SceneForNewObject());
            }
            finally
            {
                Engine.HoldWake--;
            }
            Engine.Refresh(root);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go._activeSelf = source._activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            // Only local position, scale, size and pivot are carried over here, unlike Unity's
            // Instantiate, which copies the whole transform, rotation and RectTransform anchors
            // included.
            var st = (RectTransform)source.transform;
            var dt = (RectTransform)go.transform;
            dt.localPosition = st.localPosition;
            dt.localScale = st.localScale;
            dt.sizeDelta = st.sizeDelta;
            dt.pivot = st.pivot;
            foreach (var c in source._components.Where(c => !(c is Transform) && !c._destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform._children.ToList())
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static FieldInfo[] Serialized(Type type)
        {
            if (_fields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized
                                && !f.IsDefined(typeof(CompilerGeneratedAttribute)) && Serializable(f.FieldType)));
            }
            return _fields[type] = list.ToArray();
        }

        private static bool Serializable(Type type)
        {
            // Nested arrays and lists of lists pass this check here, while Unity's serializer does
            // not serialize jagged arrays or nested containers.
            if (type.IsArray) return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return false;
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return false;
            return type.IsSerializable;
        }

        private static void Copy(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Serialized(from.GetType()))
            {
                f.SetValue(to, Value(f.GetValue(from), map, depth));
            }
        }

        private static object Value(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Value(array.GetValue(i), map, depth + 1), i);
                    return newArray;
                case IDictionary dict:
                    var newDict = (IDictionary)Activator.CreateInstance(dict.GetType(), true);
                    foreach (DictionaryEntry e in dict) newDict[Value(e.Key, map, depth + 1)] = Value(e.Value, map, depth + 1);
                    return newDict;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType(), true);
                    foreach (var item in list) newList.Add(Value(item, map, depth + 1));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType || depth > 10) return value;
            var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            Copy(value, copy, map, depth + 1);
            return copy;
        }
    }
}
