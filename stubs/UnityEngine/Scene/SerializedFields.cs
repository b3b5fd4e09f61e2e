// Stand-in for the engine's scene model: the serialized fields of components, copied on Instantiate and filled in place of the scene file.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Serialized fields are those the engine would save: public or [SerializeField], not static, readonly or
    /// [NonSerialized], of a serializable type. Fields the engine stand-in itself declares count whatever their
    /// visibility, since they hold what the engine keeps in its own serialized state.
    /// </summary>
    internal static class SerializedFields
    {
        private const int MaxDepth = 10;
        private static readonly Assembly Engine = typeof(Object).Assembly;
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> FieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();
        [ThreadStatic] private static List<Type> filling;

        internal static FieldInfo[] Fields(Type type) => FieldCache.GetOrAdd(type, t =>
        {
            var fields = new List<FieldInfo>();
            for (var c = t; c != null && !IsEngineBase(c); c = c.BaseType)
            {
                fields.AddRange(c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(IsSerialized));
            }
            return fields.ToArray();
        });

        private static bool IsEngineBase(Type t) =>
            t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly != Engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializable(f.FieldType, true);
        }

        private static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (IsList(t)) return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            if (t.IsAbstract || t.IsInterface || t.IsPointer || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == Engine;
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsPlainClass(Type t) =>
            t.IsClass && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t) && IsSerializable(t, false);

        private static object New(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);

        /// <summary>Copies the serialized fields; references found in the map (the cloned hierarchy) go to their clones.</summary>
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(source.GetType())) f.SetValue(target, CloneValue(f.GetValue(source), map, 0));
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                {
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                    return copy;
                }
                case IList list when IsList(value.GetType()):
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CloneValue(item, map, depth + 1));
                    return copy;
                }
            }
            var type = value.GetType();
            var fields = Fields(type);
            if (type.IsValueType && fields.All(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum)) return value;
            if (depth >= MaxDepth) return type.IsValueType ? value : null;
            var clone = type.IsValueType ? RuntimeHelpers.GetObjectValue(value) : New(type);
            foreach (var f in fields) f.SetValue(clone, CloneValue(f.GetValue(value), map, depth + 1));
            return clone;
        }

        /// <summary>A detached copy of the hierarchy with fresh components holding copies of the serialized fields; no callbacks yet.</summary>
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component original, Component copy)>();
            var root = CloneNode(source, map, pairs);
            foreach (var (original, copy) in pairs)
            {
                CopyFields(original, copy, map);
                if (original is Behaviour behaviour) ((Behaviour)copy).SetEnabledRaw(behaviour.enabled);
            }
            // Unlike Unity's Instantiate, which leaves a null object reference null on the clone,
            // Fill gives each such field on the copies a new blank GameObject, component or asset,
            // as its summary lists, so a clone can hold objects its original never had.
            foreach (var (_, copy) in pairs) Fill(copy);
            return root;
        }

        private static GameObject CloneNode(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, source.transform is RectTransform, false);
            go.SetActiveRaw(source.activeSelf);
            go.transform.CopyLocalFrom(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source.components)
            {
                if (component is Transform || component.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.owner = go;
                go.components.Add(copy);
                map[component] = copy;
                pairs.Add((component, copy));
            }
            foreach (var child in source.transform.children.ToArray())
            {
                CloneNode(child.owner, map, pairs).transform.SetParentRaw(go.transform);
            }
            return go;
        }

        /// <summary>
        /// Stands in for the scene file: null serialized strings, lists and plain serializable classes get empty values,
        /// ScriptableObjects, materials and textures a blank asset, GameObjects and concrete components a blank child named after the field
        /// (a field named like a prefab gets a blank prefab asset instead). Abstract types, the bare Component/Behaviour/
        /// MonoBehaviour bases and a type already being filled up the chain stay null.
        /// </summary>
        internal static void Fill(Component component)
        {
            var stack = filling ??= new List<Type>();
            var type = component.GetType();
            stack.Add(type);
            try
            {
                FillFields(component, type, component.gameObject, "", 0);
            }
            finally
            {
                stack.RemoveAt(stack.Count - 1);
            }
        }

        internal static void FillDefaults(ScriptableObject asset) => FillFields(asset, asset.GetType(), null, "", 0);

        private static void FillFields(object target, Type type, GameObject owner, string prefix, int depth)
        {
            var stack = filling ??= new List<Type>();
            foreach (var f in Fields(type))
            {
                if (f.DeclaringType.Assembly == Engine || IsInjected(f)) continue;
                var fieldType = f.FieldType;
                var value = f.GetValue(target);
                var label = prefix + f.Name;
                if (value is Object) continue;
                if (value != null)
                {
                    if (IsPlainClass(value.GetType())) FillNested(value, owner, label, depth, stack);
                    continue;
                }
                if (fieldType == typeof(string)) f.SetValue(target, "");
                else if (fieldType.IsArray) f.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                else if (IsList(fieldType)) f.SetValue(target, Activator.CreateInstance(fieldType));
                else if (IsPlainClass(fieldType))
                {
                    if (depth >= MaxDepth || stack.Contains(fieldType)) continue;
                    var nested = New(fieldType);
                    f.SetValue(target, nested);
                    FillNested(nested, owner, label, depth, stack);
                }
                else if (owner == null || fieldType.IsAbstract || IsGeneralBase(fieldType) || stack.Contains(fieldType)) continue;
                else if (fieldType == typeof(Material)) f.SetValue(target, new Material((Shader) null) {name = label});
                else if (fieldType == typeof(Texture2D) || fieldType == typeof(Texture)) f.SetValue(target, new Texture2D(1, 1) {name = label});
                else if (typeof(ScriptableObject).IsAssignableFrom(fieldType))
                {
                    var asset = ScriptableObject.CreateInstance(fieldType);
                    asset.name = label;
                    f.SetValue(target, asset);
                }
                else if (fieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(fieldType))
                {
                    var prefab = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                    f.SetValue(target, Blank(owner, label, fieldType, prefab));
                }
            }
        }

        private static void FillNested(object nested, GameObject owner, string label, int depth, List<Type> stack)
        {
            var type = nested.GetType();
            if (depth >= MaxDepth || stack.Contains(type)) return;
            stack.Add(type);
            try
            {
                FillFields(nested, type, owner, label + ".", depth + 1);
            }
            finally
            {
                stack.RemoveAt(stack.Count - 1);
            }
        }

        private static bool IsGeneralBase(Type t) => t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        private static bool IsInjected(FieldInfo f) =>
            f.GetCustomAttributes(true).Any(a => a.GetType().Name.StartsWith("Inject", StringComparison.Ordinal));

        /// <summary>A blank object (a child of the owner, or a separate prefab asset) carrying the field's type.</summary>
        private static Object Blank(GameObject owner, string name, Type type, bool prefab)
        {
            var rect = owner.transform is RectTransform || type == typeof(RectTransform) || RequiresRect(type, 0);
            var go = new GameObject(name, rect, prefab);
            if (!prefab) go.transform.SetParentRaw(owner.transform);
            if (type == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            return go.AddComponent(type);
        }

        private static bool RequiresRect(Type type, int depth) =>
            depth < 4 && typeof(Component).IsAssignableFrom(type) &&
            GameObject.RequiredTypes(type).Any(r => r == typeof(RectTransform) || RequiresRect(r, depth + 1));
    }
}
