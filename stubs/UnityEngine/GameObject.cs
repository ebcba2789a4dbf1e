// Stand-in for the Unity engine: GameObject (components, activation, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>Options of SendMessage.</summary>
public enum SendMessageOptions
{
    RequireReceiver = 0,
    DontRequireReceiver = 1,
}

/// <summary>An object of the scene (or of a loaded prefab, which stays outside the scene) holding components.</summary>
public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal readonly bool isAsset;
    internal bool activeSelfRaw = true;
    internal bool registered;

    public Transform transform { get; }
    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }

    public GameObject() : this("New Game Object") { }

    public GameObject(string name) : this(name, false)
    {
        EngineHost.Register(this);
    }

    internal GameObject(string name, bool asset)
    {
        this.name = name;
        isAsset = asset;
        transform = new Transform();
        transform.Attach(this);
        components.Add(transform);
    }

    public GameObject gameObject => this;
    public bool activeSelf => activeSelfRaw;

    /// <summary>Active itself and all its parents, and part of the scene (loaded prefabs are not).</summary>
    public bool activeInHierarchy => !isAsset && !destroyed && ActiveChain;

    internal bool ActiveChain => activeSelfRaw && (transform.parent == null || transform.parent.gameObject.ActiveChain);

    /// <summary>Activates or deactivates; components get Awake/OnEnable or OnDisable as Unity sends them.</summary>
    public void SetActive(bool value)
    {
        if (activeSelfRaw == value || destroyed) return;
        bool was = activeInHierarchy;
        activeSelfRaw = value;
        if (isAsset) return;
        if (!was && activeInHierarchy) EngineHost.Activate(this);
        else if (was && !activeInHierarchy) EngineHost.Deactivate(this);
    }

    public bool CompareTag(string tag) => this.tag == tag;

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

    public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

    public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

    /// <summary>
    /// Components of the type on this object and its children, depth first; inactive objects only when asked.
    /// </summary>
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        if (includeInactive || ActiveChain) Collect(this, list, includeInactive);
        return list.ToArray();
    }

    private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
    {
        foreach (var c in go.components)
        {
            if (!c.destroyed && c is T t) list.Add(t);
        }
        foreach (var child in go.transform.children)
        {
            if (includeInactive || child.gameObject.activeSelfRaw) Collect(child.gameObject, list, includeInactive);
        }
    }

    /// <summary>
    /// The component on this object or its nearest parent that has one (active objects unless asked).
    /// </summary>
    public T GetComponentInParent<T>(bool includeInactive = false)
    {
        if (!includeInactive && !ActiveChain) return default;
        for (Transform t = transform; t != null; t = t.parent)
        {
            var c = t.gameObject.GetComponent(typeof(T));
            if (c != null) return (T)(object)c;
        }
        return default;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>
    /// Adds a component (and those it requires); on an active scene object it gets Awake and OnEnable at once.
    /// </summary>
    public Component AddComponent(Type type)
    {
        var c = AddComponentRaw(type);
        if (activeInHierarchy) EngineHost.ActivateComponent(c);
        return c;
    }

    internal Component AddComponentRaw(Type type, bool addRequired = true)
    {
        if (type == typeof(Transform)) return transform;
        foreach (var req in addRequired ? type.GetCustomAttributes<RequireComponent>(true) : new RequireComponent[0])
        {
            if (GetComponent(req.m_Type0) == null) AddComponentRaw(req.m_Type0);
        }
        var c = (Component)Activator.CreateInstance(type, true);
        c.Attach(this);
        components.Add(c);
        return c;
    }

    /// <summary>
    /// Calls the named method on every MonoBehaviour of this object, with the value when it takes one
    /// (nothing is sent to an inactive object).
    /// </summary>
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
    {
        if (!activeInHierarchy) return;
        bool found = false;
        foreach (var c in components.ToArray())
        {
            if (c is MonoBehaviour mb && !c.destroyed) found |= Messages.Send(mb, methodName, value);
        }
        if (!found && options == SendMessageOptions.RequireReceiver)
        {
            Debug.LogError($"SendMessage {methodName} has no receiver! ({name})");
        }
    }


    /// <summary>An active scene object by name, or by path "Parent/Child".</summary>
    public static GameObject Find(string name)
    {
        string[] parts = name.TrimStart('/').Split('/', 2);
        return EngineHost.AllObjects.Where(go => go.name == parts[0] && go.activeInHierarchy)
            .Select(go => parts.Length == 1 ? go : go.transform.Find(parts[1])?.gameObject)
            .FirstOrDefault(go => go != null && go.activeInHierarchy);
    }
}
