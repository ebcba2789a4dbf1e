// Stand-in for the Unity engine: the player loop. EngineHost lets the start program and the tests run frames,
// unload the scene and press things, as the Unity player and its input would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine;

/// <summary>
/// The frame loop and the scene. One Step is one frame of 1/60 s: Start of new scripts, FixedUpdate and the
/// physics step (once per 1/60 s of scaled time), Update, coroutines, animators, LateUpdate, the frame's
/// destroys, WaitForEndOfFrame coroutines.
/// </summary>
public static class EngineHost
{
    private static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    private static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
    private static double fixedAccumulator;

    /// <summary>Name of the active scene (SceneManager.GetActiveScene().name).</summary>
    public static string SceneName { get; set; } = "Main";

    /// <summary>Every live GameObject of the scene, active or not, in creation order.</summary>
    public static IReadOnlyList<GameObject> AllObjects => objects.Where(o => !o.destroyed).ToArray();

    /// <summary>Runs one frame.</summary>
    public static void Step()
    {
        Time.frameCount++;
        Time.unscaledTimeD += 1.0 / 60.0;
        Time.frameDeltaTime = Time.FrameSeconds * Time.timeScale;
        Time.timeD += Time.timeScale / 60.0;
        RunStarts();
        for (fixedAccumulator += Time.timeScale / 60.0; fixedAccumulator >= 1.0 / 60.0 - 1e-9; fixedAccumulator -= 1.0 / 60.0)
        {
            Time.inFixedUpdate = true;
            Broadcast("FixedUpdate");
            Time.inFixedUpdate = false;
            Physics2D.Step();
        }
        RunStarts();
        Broadcast("Update");
        RunCoroutines(false);
        ForEachActive(c => (c as Animator)?.Tick(Time.deltaTime));
        Broadcast("LateUpdate");
        ProcessDestroys();
        RunCoroutines(true);
        ProcessDestroys();
        objects.RemoveAll(o => o.destroyed);
    }

    /// <summary>Runs frames for that many seconds of unscaled time.</summary>
    public static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60.0); i > 0; i--) Step();
    }

    /// <summary>
    /// Destroys every object at once (with OnDisable/OnDestroy), drops coroutines and pending destroys, resets
    /// time, timeScale and render settings, and forgets PlayerPrefs in memory so they are read from the file again.
    /// </summary>
    public static void UnloadScene()
    {
        for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
        }
        objects.Clear();
        pendingStart.Clear();
        coroutines.Clear();
        destroyQueue.Clear();
        Physics2D.Reset();
        fixedAccumulator = Time.timeD = Time.unscaledTimeD = 0.0;
        Time.frameCount = 0;
        Time.timeScale = 1f;
        PlayerPrefs.Forget();
        RenderSettings.Reset();
    }

    /// <summary>A press: PointerDown, PointerUp, then a click on the object (a Button invokes onClick).</summary>
    public static void Tap(GameObject go)
    {
        PointerDown(go);
        PointerUp(go);
        Click(go);
    }

    public static void PointerDown(GameObject go) => Pointer<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
    public static void PointerUp(GameObject go) => Pointer<IPointerUpHandler>(go, (h, e) => h.OnPointerUp(e));
    public static void Click(GameObject go) => Pointer<IPointerClickHandler>(go, (h, e) => h.OnPointerClick(e));

    /// <summary>Sends a pointer event to the enabled handlers of the object, or of its nearest parent that has one.</summary>
    private static void Pointer<T>(GameObject go, Action<T, PointerEventData> send)
    {
        if (go == null || !go.activeInHierarchy)
        {
            Debug.LogWarning("pointer event on an inactive or missing object");
            return;
        }
        var data = new PointerEventData { pointerPress = go, position = new Vector2(Screen.width / 2f, Screen.height / 2f) };
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            var handlers = t.gameObject.components.Where(c => c is T && !c.destroyed && !(c is Behaviour b && !b.isActiveAndEnabled)).ToArray();
            foreach (var h in handlers) Messages.Guard(() => send((T)(object)h, data));
            if (handlers.Length > 0) return;
        }
    }

    /// <summary>Sends OnApplicationPause(paused) to the enabled scripts of active objects.</summary>
    public static void SendApplicationPause(bool paused) => ForEachActive(c => { if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Messages.Call(mb, "OnApplicationPause", paused); });

    private static void ForEachActive(Action<Component> action)
    {
        foreach (var go in objects.ToArray())
        {
            foreach (var c in go.components.ToArray())
            {
                if (go.activeInHierarchy && !c.destroyed) action(c);
            }
        }
    }

    /// <summary>Calls a per-frame message on every started, enabled script of an active object.</summary>
    private static void Broadcast(string message) => ForEachActive(c => { if (c is MonoBehaviour mb && mb.started && mb.enabled) Messages.Call(mb, message); });

    /// <summary>Start for scripts enabled since the last call, before their first FixedUpdate/Update.</summary>
    private static void RunStarts()
    {
        while (pendingStart.Count > 0)
        {
            var list = pendingStart.ToArray();
            pendingStart.Clear();
            foreach (var mb in list.Where(m => !m.started && m.isActiveAndEnabled))
            {
                mb.started = true;
                Messages.Call(mb, "Start");
            }
        }
    }

    private static void RunCoroutines(bool endOfFrame)
    {
        foreach (var co in coroutines.ToArray())
        {
            if (!co.done && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)) co.Stop();
            else if (co.Ready(endOfFrame)) co.Advance();
        }
        coroutines.RemoveAll(c => c.done);
    }

    internal static void Register(GameObject go)
    {
        if (go.isAsset || go.registered) return;
        go.registered = true;
        objects.Add(go);
        foreach (var child in go.transform.children) Register(child.gameObject);
    }

    internal static void ActivateIfNeeded(GameObject go)
    {
        if (go.activeInHierarchy) Activate(go);
    }

    /// <summary>Awake (the first time) and OnEnable for a component of an active object.</summary>
    internal static void ActivateComponent(Component c)
    {
        if (c.destroyed || !c.gameObject.activeInHierarchy) return;
        if (!c.awoken)
        {
            c.awoken = true;
            c.EngineAwake();
        }
        if (c.EnabledSelf && !c.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy)
        {
            c.enabledCalled = true;
            c.EngineEnable();
        }
    }

    /// <summary>An object became active in the hierarchy: its components and active children get Awake/OnEnable.</summary>
    internal static void Activate(GameObject go)
    {
        foreach (var c in go.components.ToArray()) ActivateComponent(c);
        foreach (var child in go.transform.children.ToArray())
        {
            if (child.gameObject.activeSelfRaw && go.activeInHierarchy) Activate(child.gameObject);
        }
    }

    /// <summary>An object became inactive: OnDisable for its enabled components and its children's; coroutines stop.</summary>
    internal static void Deactivate(GameObject go)
    {
        foreach (var c in go.components.ToArray()) Disable(c);
        foreach (var child in go.transform.children.ToArray())
        {
            if (child.gameObject.activeSelfRaw) Deactivate(child.gameObject);
        }
    }

    /// <summary>OnDisable when OnEnable was sent; a script's coroutines stop.</summary>
    internal static void Disable(Component c, bool stopCoroutines = true)
    {
        if (c.enabledCalled)
        {
            c.enabledCalled = false;
            c.EngineDisable();
        }
        if (stopCoroutines) (c as MonoBehaviour)?.StopAllCoroutines();
    }

    internal static void ScheduleDestroy(Object obj, float t)
    {
        if (obj != null) destroyQueue.Add((obj, Time.timeD + Math.Max(0f, t)));
    }

    private static void ProcessDestroys()
    {
        var due = destroyQueue.Where(d => d.time <= Time.timeD + 1e-5).ToList();
        destroyQueue.RemoveAll(d => due.Contains(d));
        foreach (var d in due) DestroyNow(d.obj);
    }

    /// <summary>Destroys at once: OnDisable, OnDestroy (for components that woke), removal from the hierarchy.</summary>
    internal static void DestroyNow(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go)
        {
            if (go.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted: " + go.name);
                return;
            }
            if (go.activeInHierarchy) Deactivate(go);
            DestroyTree(go);
            go.transform.DetachFromParent();
        }
        else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
        else if (obj is Component c)
        {
            DestroyComponent(c);
            c.gameObject.components.Remove(c);
        }
        else obj.destroyed = true;
    }

    private static void DestroyComponent(Component c)
    {
        Disable(c);
        if (c.awoken) c.EngineDestroy();
        c.destroyed = true;
    }

    private static void DestroyTree(GameObject go)
    {
        foreach (var c in go.components.ToArray()) DestroyComponent(c);
        foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        go.destroyed = true;
    }
}
