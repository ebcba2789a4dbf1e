// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with Unity's messages found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>A part of a GameObject.</summary>
public class Component : Object
{
    private GameObject owner;
    internal bool awoken;
    internal bool enabledCalled;

    internal void Attach(GameObject go) => owner = go;

    public GameObject gameObject => owner;
    public Transform transform => owner.transform;

    public override string name { get => owner.name; set => owner.name = value; }

    public string tag { get => owner.tag; set => owner.tag = value; }

    public bool CompareTag(string tag) => owner.tag == tag;
    public T GetComponent<T>() => owner.GetComponent<T>();
    public Component GetComponent(Type type) => owner.GetComponent(type);
    public T[] GetComponents<T>() => owner.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>(bool includeInactive = false) => owner.GetComponentInParent<T>(includeInactive);
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessage(methodName, value, options);

    /// <summary>Whether the component counts as enabled for OnEnable/OnDisable.</summary>
    internal virtual bool EnabledSelf => true;
    internal virtual void EngineAwake() { }
    internal virtual void EngineEnable() { }
    internal virtual void EngineDisable() { }
    internal virtual void EngineDestroy() { }
}

/// <summary>A component that can be enabled and disabled.</summary>
public class Behaviour : Component
{
    [SerializeField] private bool m_Enabled = true;

    internal override bool EnabledSelf => m_Enabled;

    /// <summary>Enabling an active component sends OnEnable, disabling sends OnDisable.</summary>
    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled == value || destroyed) return;
            m_Enabled = value;
            if (value) EngineHost.ActivateComponent(this);
            else EngineHost.Disable(this, false);
        }
    }

    public bool isActiveAndEnabled => m_Enabled && !destroyed && gameObject.activeInHierarchy;
}

/// <summary>
/// Base of the game's scripts: Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable and
/// OnDestroy are found by name and called by the frame loop; coroutines run on it.
/// </summary>
public class MonoBehaviour : Behaviour
{
    internal bool started;
    internal readonly List<Coroutine> coroutines = new List<Coroutine>();

    internal override void EngineAwake() => Messages.Call(this, "Awake");

    internal override void EngineEnable()
    {
        Messages.Call(this, "OnEnable");
        if (!started) EngineHost.pendingStart.Add(this);
    }

    internal override void EngineDisable() => Messages.Call(this, "OnDisable");
    internal override void EngineDestroy() => Messages.Call(this, "OnDestroy");

    /// <summary>Runs the coroutine up to its first yield now, then on from the frame loop.</summary>
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null) return null;
        if (!gameObject.activeInHierarchy)
        {
            Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
            return null;
        }
        var co = new Coroutine(this, routine);
        coroutines.Add(co);
        EngineHost.coroutines.Add(co);
        co.Advance();
        return co;
    }

    /// <summary>Stops the coroutine started with this very enumerator (a new enumerator matches nothing).</summary>
    public void StopCoroutine(IEnumerator routine)
    {
        foreach (var co in coroutines.Where(c => c.root == routine).ToArray()) co.Stop();
    }

    public void StopCoroutine(Coroutine routine) => routine?.Stop();

    public void StopAllCoroutines()
    {
        foreach (var co in coroutines.ToArray()) co.Stop();
    }
}

/// <summary>
/// Finds Unity messages on scripts by name (private ones and those of base classes too) and calls them,
/// logging instead of throwing, as Unity does.
/// </summary>
internal static class Messages
{
    private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

    /// <summary>Methods of that name with no or one parameter, the most derived first.</summary>
    internal static MethodInfo[] Find(Type type, string name)
    {
        if (cache.TryGetValue((type, name), out var found)) return found;
        var list = new List<MethodInfo>();
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                int n = m.GetParameters().Length;
                if (m.Name == name && n <= 1 && !m.IsGenericMethod && !list.Any(o => o.GetParameters().Length == n)) list.Add(m);
            }
        }
        return cache[(type, name)] = list.ToArray();
    }

    /// <summary>Calls a message without argument (or with the argument when the method takes one).</summary>
    internal static void Call(MonoBehaviour mb, string name, object arg = null)
    {
        var ms = Find(mb.GetType(), name);
        if (ms.Length == 0) return;
        object result = Invoke(mb, ms[0], arg);
        if (name == "Start" && result is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
    }

    /// <summary>SendMessage on one script: the one-argument method when a value is given, else the plain one.</summary>
    internal static bool Send(MonoBehaviour mb, string name, object value)
    {
        var ms = Find(mb.GetType(), name);
        if (ms.Length == 0) return false;
        var m = ms.FirstOrDefault(x => x.GetParameters().Length == (value != null ? 1 : 0)) ?? ms[0];
        Invoke(mb, m, value);
        return true;
    }

    internal static object Invoke(object target, MethodInfo m, object arg)
    {
        object result = null;
        Guard(() => result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { ConvertArg(arg, m.GetParameters()[0].ParameterType) }));
        return result;
    }

    /// <summary>Runs game code, logging an exception instead of passing it on, as Unity does.</summary>
    internal static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
        }
    }

    /// <summary>
    /// Converts a message or event argument to the parameter type (numbers between types, enum names, null to default).
    /// </summary>
    internal static object ConvertArg(object arg, Type type)
    {
        if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type.IsInstanceOfType(arg)) return arg;
        if (type.IsEnum) return arg is string s ? Enum.Parse(type, s) : Enum.ToObject(type, arg);
        if (arg is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        return arg;
    }
}
