// Stand-in for the Unity engine: what Object.Instantiate does. A GameObject hierarchy is copied with its
// components; the fields Unity serializes (public or [SerializeField], of serializable types) are copied
// by reflection, and references into the original hierarchy (GameObjects, components, listener targets)
// point into the copy. Assets (Sprite, TextAsset, ScriptableObject...) are referenced, not copied, unless
// the asset itself is instantiated. The engine's own stand-in components keep all their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Copier
    {
        private const int MaxDepth = 10;

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                Object copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                FillSerializedDefaults(copy);
                copy.name = original.name + "(Clone)";
                copy.hideFlags = original.hideFlags;
                Lifecycle.Call(copy, "Awake");
                Lifecycle.Call(copy, "OnEnable");
                return copy;
            }
            GameObject root = Shell(go, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                    FillSerializedDefaults(pair.Value);
                }
            root.name = go.name + "(Clone)";
            if (parent != null)
            {
                Transform t = root.transform;
                Vector3 world = go.transform.position;
                t.parentValue = parent;
                parent.children.Add(t);
                root.SetScene(parent.gameObject.scene);
                // Only the world position is restored here, while rotation and scale stay as
                // copied from the original; Unity's Instantiate with instantiateInWorldSpace true
                // keeps the clone's world rotation and scale as well.
                if (worldPositionStays) t.position = world;
            }
            if (root.activeInHierarchy) Lifecycle.Activate(root);
            return (Object)map[original];
        }

        /// <summary>The copy's objects and components, linked but not yet awake, with no fields copied.</summary>
        private static GameObject Shell(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = source.transform is RectTransform
                ? new GameObject(source.name, typeof(RectTransform))
                : new GameObject(source.name);
            copy.activeSelfValue = source.activeSelf;
            copy.hideFlags = source.hideFlags;
            copy.transform.CopyValuesFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)New(c.GetType());
                cc.owner = copy;
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)cc).enabledValue = b.enabledValue;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform)
            {
                Transform t = Shell(child.gameObject, map).transform;
                t.parentValue = copy.transform;
                copy.transform.children.Add(t);
            }
            return copy;
        }

        private static object New(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
                t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && !IsEngineBase(t) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType && f.IsInitOnly)
                    {
                        // A stand-in's readonly list (a UnityEvent's listeners, for one) gets copied items.
                        IList from = f.GetValue(source) as IList, into = f.GetValue(target) as IList;
                        if (from == null || into == null || from is Array || ReferenceEquals(from, into)) continue;
                        into.Clear();
                        foreach (object item in from) into.Add(CopyValue(item, map, depth + 1, true));
                    }
                    else if (engineType || IsSerialized(f))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map, depth, engineType));
                    }
                }
            }
        }

        /// <summary>
        /// What Unity's serializer leaves in a new component or asset: serialized fields that are null get an
        /// empty string, an empty array or list, or a new instance of their serializable class.
        /// </summary>
        public static void FillSerializedDefaults(object target) { FillDefaults(target, 0); }

        private static void FillDefaults(object target, int depth)
        {
            if (depth >= MaxDepth) return;
            for (Type t = target.GetType(); t != null && !IsEngineBase(t) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType) continue;
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        Type ft = f.FieldType;
                        if (ft == typeof(string)) value = "";
                        else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (depth + 1 < MaxDepth) value = New(ft);
                        f.SetValue(target, value);
                    }
                    if (value != null && !(value is string) && !(value is IEnumerable) && !(value is UnityEventBase)) FillDefaults(value, depth + 1);
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.IsGenericType && t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsElementType(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth, bool keepUnknown)
        {
            if (value == null) return null;
            Type t = value.GetType();
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || value is string) return value;
            if (value is Delegate) return CopyDelegate((Delegate)value, map);
            if (depth >= MaxDepth) return null;
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1, keepUnknown), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1, keepUnknown));
                return copy;
            }
            if (value is UnityEventBase || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object copy = New(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return keepUnknown ? value : null;
        }

        private static Delegate CopyDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate call in d.GetInvocationList())
            {
                object target;
                Delegate one = call.Target != null && map.TryGetValue(call.Target, out target)
                    ? Delegate.CreateDelegate(call.GetType(), target, call.Method)
                    : call;
                result = Delegate.Combine(result, one);
            }
            return result;
        }
    }
}
