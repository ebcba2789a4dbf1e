// Stand-in for the Unity engine: Animator with states of a given length whose events are sent by SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// An animation event: at time seconds into the state (the end when negative) the function is sent to the object.
/// </summary>
[Serializable]
public class AnimatorEventData
{
    public float time = -1f;
    public string function;
    public object arg;
}

/// <summary>A state of the animator (prefab field "states"): name, length in seconds, loop, events.</summary>
[Serializable]
public class AnimatorStateData
{
    public string name;
    public float length = 1f;
    public bool loop;
    public List<AnimatorEventData> events = new List<AnimatorEventData>();
}

/// <summary>The state of an animator layer.</summary>
public struct AnimatorStateInfo
{
    internal string stateName;

    public float normalizedTime { get; internal set; }
    public float length { get; internal set; }

    /// <summary>Whether the state has this name (or "Base Layer.name").</summary>
    public bool IsName(string name) => stateName != null && (name == stateName || name == "Base Layer." + stateName);
}

/// <summary>
/// Plays one state at a time on its single layer ("Base Layer", index 0): time runs on with deltaTime * speed
/// after Update, normalizedTime = time / length keeps growing, and the state's events are sent by SendMessage
/// as their time passes. Enabling the animator starts its first state.
/// </summary>
public class Animator : Behaviour
{
    [SerializeField] private List<AnimatorStateData> m_States = new List<AnimatorStateData>();
    [SerializeField] private float m_Speed = 1f;
    private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
    private AnimatorStateData current;
    private double stateTime;
    private double eventTime;

    public float speed { get => m_Speed; set => m_Speed = value; }

    internal override void EngineEnable()
    {
        if (m_States.Count > 0) Enter(m_States[0], 0.0);
    }

    private void Enter(AnimatorStateData state, double seconds)
    {
        current = state;
        stateTime = seconds;
        eventTime = seconds > 0.0 ? seconds : -1e-9;
    }

    public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
    public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

    /// <summary>
    /// Switches to the state at normalizedTime (kept when it is already playing and no time is given);
    /// ignored while the animator is inactive, as in Unity.
    /// </summary>
    public void Play(string stateName, int layer, float normalizedTime)
    {
        if (!isActiveAndEnabled) return;
        var state = m_States.FirstOrDefault(s => s.name == stateName || "Base Layer." + s.name == stateName);
        if (state == null)
        {
            Debug.LogWarning($"Animator.Play: state '{stateName}' not found on {name}");
            return;
        }
        if (float.IsNegativeInfinity(normalizedTime))
        {
            if (state != current) Enter(state, 0.0);
            return;
        }
        Enter(state, (double)normalizedTime * state.length);
    }

    public int GetLayerIndex(string layerName) => layerName == "Base Layer" ? 0 : -1;

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
    {
        if (current == null) return default;
        float len = current.length > 0f ? current.length : 1f;
        return new AnimatorStateInfo { stateName = current.name, normalizedTime = (float)(stateTime / len), length = current.length };
    }

    public void SetBool(string name, bool value) => parameters[name] = value;
    public void SetInteger(string name, int value) => parameters[name] = value;
    public void SetFloat(string name, float value) => parameters[name] = value;

    /// <summary>
    /// Advances the current state and sends the events whose time has passed (every loop for looping states).
    /// </summary>
    internal void Tick(float dt)
    {
        if (current == null || !enabled) return;
        stateTime += dt * m_Speed;
        if (stateTime <= eventTime) return;
        double from = eventTime, to = stateTime;
        eventTime = stateTime;
        if (to > 1e9) return;
        var state = current;
        double len = state.length > 0f ? state.length : 0.0;
        var due = new List<(double, AnimatorEventData)>();
        foreach (var ev in state.events)
        {
            double t = ev.time < 0f ? len : ev.time;
            if (!state.loop || len <= 0.0)
            {
                if (t > from && t <= to) due.Add((t, ev));
                continue;
            }
            for (double k = Math.Max(0.0, Math.Floor((from - t) / len)); t + k * len <= to; k++)
            {
                if (t + k * len > from) due.Add((t + k * len, ev));
            }
        }
        foreach (var (_, ev) in due.OrderBy(d => d.Item1))
        {
            if (destroyed || !gameObject.activeInHierarchy) return;
            gameObject.SendMessage(ev.function, ev.arg);
        }
    }
}
