// Stand-in for the Unity engine: coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>Base of the engine's yield instructions.</summary>
public class YieldInstruction { }

/// <summary>Resumes once this many seconds of scaled time have passed.</summary>
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

/// <summary>Resumes at the end of the frame (after LateUpdate and the frame's destroys).</summary>
public sealed class WaitForEndOfFrame : YieldInstruction { }

/// <summary>A yield instruction that waits while keepWaiting is true (checked each frame).</summary>
public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
}

/// <summary>Waits while the predicate is true.</summary>
public sealed class WaitWhile : CustomYieldInstruction
{
    private readonly Func<bool> predicate;
    public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => predicate();
}

/// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what the top one waits for.</summary>
public sealed class Coroutine : YieldInstruction
{
    private enum Wait { None, NextFrame, Seconds, EndOfFrame, Other }

    internal readonly MonoBehaviour owner;
    internal readonly IEnumerator root;
    private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    private Wait wait;
    private int yieldFrame;
    private double until;
    private Coroutine other;
    internal bool done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.owner = owner;
        root = routine;
        stack.Push(routine);
    }

    internal void Stop()
    {
        done = true;
        owner.coroutines.Remove(this);
    }

    /// <summary>
    /// Whether the wait is over in this phase of the frame (endOfFrame: the WaitForEndOfFrame phase).
    /// </summary>
    internal bool Ready(bool endOfFrame)
    {
        if (done) return false;
        switch (wait)
        {
            case Wait.EndOfFrame: return endOfFrame;
            case Wait.NextFrame: return !endOfFrame && Time.frameCount > yieldFrame;
            case Wait.Seconds: return !endOfFrame && Time.frameCount > yieldFrame && Time.timeD >= until - 1e-5;
            case Wait.Other: return !endOfFrame && other.done;
            default: return false;
        }
    }

    /// <summary>Steps the enumerators until one yields something to wait for, or all are finished.</summary>
    internal void Advance()
    {
        wait = Wait.None;
        while (!done && stack.Count > 0)
        {
            IEnumerator top = stack.Peek();
            bool moved;
            try
            {
                moved = top.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                break;
            }
            if (done) return;
            if (!moved)
            {
                stack.Pop();
                continue;
            }
            yieldFrame = Time.frameCount;
            object y = top.Current;
            if (y is IEnumerator nested && !(top is CustomYieldInstruction))
            {
                stack.Push(nested);
                continue;
            }
            if (y is WaitForSeconds ws)
            {
                wait = Wait.Seconds;
                until = Time.timeD + ws.seconds;
            }
            else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
            else if (y is Coroutine c && !c.done)
            {
                wait = Wait.Other;
                other = c;
            }
            else wait = Wait.NextFrame;
            return;
        }
        Stop();
    }
}
