// Stand-in for the Unity engine's message calls (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy, OnMouseUpAsButton, OnApplicationQuit, found by name at any access) and for the
// serializer's copy behind Instantiate. Written from the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Messages
    {
        /// <summary>While above 0 (a scene being built, a copy being made) no message is sent.</summary>
        internal static int held;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();

        static MethodInfo Find(Type type, string message)
        {
            if (methods.TryGetValue((type, message), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            }
            methods[(type, message)] = found;
            return found;
        }

        internal static void Send(Object target, string message)
        {
            var method = Find(target.GetType(), message);
            if (method != null) Guard(() => method.Invoke(target, null));
        }

        /// <summary>Runs game code as the engine does: an exception is logged and play goes on.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e.ToString());
            }
        }

        internal static int Order(Type type)
        {
            if (!orders.TryGetValue(type, out var order))
            {
                var attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                orders[type] = order = attribute?.order ?? 0;
            }
            return order;
        }

        internal static void RefreshTree(GameObject go)
        {
            if (held > 0 || !go) return;
            foreach (var component in go.components.ToList()) component.Refresh();
            foreach (var child in go.transform.children.ToList()) RefreshTree(child.gameObject);
        }
    }

    /// <summary>
    /// Instantiate's copy, as Unity's serializer makes it: public and [SerializeField] fields;
    /// references inside the copied hierarchy point to the copies; [Serializable] classes, arrays
    /// and lists are copied deep; other fields keep their initial values.
    /// </summary>
    internal static class Copier
    {
        internal static Object Copy(Object original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                Messages.Send(copy, "Awake");
                Messages.Send(copy, "OnEnable");
                return copy;
            }
            var source = (GameObject)original;
            Messages.held++;
            GameObject root;
            try
            {
                root = CloneTree(source, parent, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component).ToList())
                    CopyFields(pair.Key, pair.Value, map);
            }
            finally
            {
                Messages.held--;
            }
            Messages.RefreshTree(root);
            return root;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.SetActiveRaw(source.activeSelf);
            copy.transform.SetParent(parent, false);
            map[source] = copy;
            foreach (var component in source.components)
                map[component] = component is Transform ? copy.transform : copy.AddRaw(component.GetType());
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) continue;
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    yield return field;
                }
            }
        }

        static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
            {
                if (CopyValue(field.GetValue(source), field.FieldType, map, out var value))
                    field.SetValue(copy, value);
            }
        }

        static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            // A null field stays null in the copy. Unity's serializer gives a null array, list or
            // [Serializable] class field an empty instance instead.
            if (value == null) return !typeof(Delegate).IsAssignableFrom(type);
            if (value is Object unityObject)
            {
                if (map.TryGetValue(unityObject, out var mapped)) copy = mapped;
                return true;
            }
            var valueType = value.GetType();
            if (valueType.IsValueType || value is string) return true;
            if (value is Array array)
            {
                var element = valueType.GetElementType();
                var newArray = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    CopyValue(array.GetValue(i), element, map, out var item);
                    newArray.SetValue(item, i);
                }
                copy = newArray;
                return true;
            }
            if (!valueType.IsDefined(typeof(SerializableAttribute), false))
                return false;
            var instance = Activator.CreateInstance(valueType, true);
            // Dictionaries are copied entry by entry here. Unity's serializer does not serialize
            // dictionaries, so in Unity such a field keeps its initial value in the clone.
            if (value is IDictionary dictionary)
            {
                var args = valueType.IsGenericType ? valueType.GetGenericArguments() : new[] { typeof(object), typeof(object) };
                foreach (DictionaryEntry entry in dictionary)
                {
                    CopyValue(entry.Key, args[0], map, out var key);
                    CopyValue(entry.Value, args[1], map, out var item);
                    ((IDictionary)instance)[key] = item;
                }
            }
            else if (value is IList list)
            {
                var element = valueType.GetGenericArguments()[0];
                foreach (var entry in list)
                {
                    CopyValue(entry, element, map, out var item);
                    ((IList)instance).Add(item);
                }
            }
            else
            {
                CopyFields(value, instance, map);
            }
            copy = instance;
            return true;
        }
    }
}
