// Stand-in for the Unity engine: UnityEngine.Object (null on destroy, Destroy, Instantiate, Find), ScriptableObject and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>Base of every engine object. A destroyed object compares equal to null.</summary>
public class Object
{
    private static int nextInstanceId = 1;
    private readonly int instanceId = nextInstanceId++;
    internal bool destroyed;
    private string objectName = "";

    public virtual string name { get => objectName; set => objectName = value; }

    public int GetInstanceID() => instanceId;

    public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = ReferenceEquals(a, null) || a.destroyed;
        bool bNull = ReferenceEquals(b, null) || b.destroyed;
        if (aNull || bNull) return aNull && bNull;
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
    public override int GetHashCode() => instanceId;
    public override string ToString() => $"{name} ({GetType().FullName})";

    /// <summary>Destroys the object at the end of the frame (or after t seconds of scaled time).</summary>
    public static void Destroy(Object obj, float t = 0f) => EngineHost.ScheduleDestroy(obj, t);

    /// <summary>Destroys the object at once.</summary>
    public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

    /// <summary>Kept for the API; every object lives until UnloadScene here.</summary>
    public static void DontDestroyOnLoad(Object target) { }

    /// <summary>First object of the type on an active GameObject of the scene.</summary>
    public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

    private static Object[] FindObjectsOfType(Type type)
    {
        var list = new List<Object>();
        foreach (var go in EngineHost.AllObjects)
        {
            if (!go.activeInHierarchy) continue;
            foreach (var c in go.components)
            {
                if (type.IsInstanceOfType(c)) list.Add(c);
            }
            if (type.IsInstanceOfType(go)) list.Add(go);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Clones a GameObject (or the GameObject of a component) with its children, or copies a Material or
    /// ScriptableObject. Under a parent the clone keeps the original's local values (world ones with
    /// instantiateInWorldSpace); its scripts get Awake/OnEnable when it is active.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, true);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

    public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
    {
        if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
        if (original is Material m) return (T)(Object)new Material(m);
        if (original is ScriptableObject so)
        {
            var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
            Serialization.CopyFields(so, copy, new Dictionary<Object, Object>());
            copy.name = so.name + "(Clone)";
            return (T)(Object)copy;
        }
        GameObject src = original as GameObject ?? (original as Component)?.gameObject ?? throw new ArgumentException("Cannot instantiate " + original);
        var map = new Dictionary<Object, Object>();
        GameObject clone = CloneHierarchy(src, map, false);
        clone.name = src.name + "(Clone)";
        if (instantiateInWorldSpace)
        {
            clone.transform.localPosition = src.transform.position;
            clone.transform.localRotation = src.transform.rotation;
        }
        if (parent != null) clone.transform.SetParentRaw(parent, instantiateInWorldSpace);
        EngineHost.Register(clone);
        EngineHost.ActivateIfNeeded(clone);
        return (T)map[original];
    }

    /// <summary>
    /// Copies a GameObject tree with components and serialized fields; references into the tree are remapped.
    /// </summary>
    internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map, bool asAsset)
    {
        var pairs = new List<(Component from, Component to)>();
        GameObject root = CloneObjects(src, map, pairs, asAsset);
        foreach (var (from, to) in pairs) Serialization.CopyFields(from, to, map);
        return root;
    }

    private static GameObject CloneObjects(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs, bool asAsset)
    {
        var go = new GameObject(src.name, asAsset);
        go.tag = src.tag;
        go.layer = src.layer;
        go.activeSelfRaw = src.activeSelf;
        map[src] = go;
        map[src.transform] = go.transform;
        go.transform.localPosition = src.transform.localPosition;
        go.transform.localRotation = src.transform.localRotation;
        go.transform.localScale = src.transform.localScale;
        foreach (var c in src.components)
        {
            if (c is Transform) continue;
            var nc = go.AddComponentRaw(c.GetType(), false);
            map[c] = nc;
            pairs.Add((c, nc));
        }
        foreach (var child in src.transform.children)
        {
            var cc = CloneObjects(child.gameObject, map, pairs, asAsset);
            cc.transform.SetParentRaw(go.transform, false);
        }
        return go;
    }
}

/// <summary>Data asset; loaded from a JSON file of its fields by Resources.Load.</summary>
public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
}

/// <summary>
/// Which fields the engine serializes (public or [SerializeField], not [NonSerialized]) and how they are copied.
/// </summary>
internal static class Serialization
{
    private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

    /// <summary>Serialized instance fields of a type and its bases (engine base classes included).</summary>
    internal static FieldInfo[] Fields(Type type)
    {
        if (fieldCache.TryGetValue(type, out var cached)) return cached;
        var list = new List<FieldInfo>();
        for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                if (!IsSerializable(f.FieldType)) continue;
                list.Add(f);
            }
        }
        return fieldCache[type] = list.ToArray();
    }

    /// <summary>Finds the serialized field for a JSON key: the name itself, else "m_" + Name.</summary>
    internal static FieldInfo Find(Type type, string key)
    {
        var fields = Fields(type);
        string alt = "m_" + char.ToUpperInvariant(key[0]) + key.Substring(1);
        return fields.FirstOrDefault(f => f.Name == key) ?? fields.FirstOrDefault(f => f.Name == alt);
    }

    internal static bool IsSerializable(Type t)
    {
        if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object)) return true;
        if (typeof(Object).IsAssignableFrom(t)) return true;
        if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
        if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
        return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System");
    }

    internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
    {
        foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
    }

    internal static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
    {
        if (v == null) return null;
        if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
        Type t = v.GetType();
        if (t.IsPrimitive || t.IsEnum || v is string) return v;
        if (depth > 10) return null;
        if (v is Array a)
        {
            var na = Array.CreateInstance(t.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
            return na;
        }
        if (v is IList list && t.IsGenericType)
        {
            var nl = (IList)Activator.CreateInstance(t);
            foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1));
            return nl;
        }
        if (!IsSerializable(t)) return v;
        object copy = t.IsValueType ? System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(v)
            : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        foreach (var f in Fields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
        return copy;
    }
}

/// <summary>Marks a private field as serialized (set from the prefab, copied by Instantiate).</summary>
public sealed class SerializeField : Attribute { }

/// <summary>Inspector tooltip; no effect.</summary>
public sealed class TooltipAttribute : Attribute
{
    public TooltipAttribute(string tooltip) { }
}

/// <summary>Inspector header; no effect.</summary>
public sealed class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

/// <summary>Components added with this one when it is added.</summary>
public sealed class RequireComponent : Attribute
{
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
}

/// <summary>Editor-mode execution; no effect.</summary>
public sealed class ExecuteInEditMode : Attribute { }

/// <summary>Inspector restriction; no effect.</summary>
public sealed class DisallowMultipleComponent : Attribute { }
