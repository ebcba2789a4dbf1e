// Stand-in for the iTween plug-in (outside tween code): a small working tween of the kinds the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tween component added to the target GameObject. It waits "delay" seconds, then moves, rotates or
/// runs a value over "time" seconds (scaled time) with the ease, and calls back by name with SendMessage.
/// Keys are read without regard to case ("isLocal" is "islocal"). A new move or rotate tween stops a
/// running one of the same kind on the object when it starts, as iTween does.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInCubic,
        easeOutQuad,
        easeInOutCubic,
        easeInOutQuart,
        easeInOutQuint,
        easeOutExpo,
        linear,
    }

    public enum LoopType
    {
        none,
        loop,
    }

    Dictionary<string, object> args;
    string type;
    float delay;
    float time;
    EaseType easeType;
    LoopType loopType;
    bool isLocal;
    bool isStarted;
    bool isDone;
    float runningTime;
    Vector3 fromVector;
    Vector3 toVector;
    Vector3 appliedRotation;
    float fromValue;
    float toValue;

    /// <summary>
    /// 引数の組からハッシュテーブルを作る (name, value, name, value, ...)
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashTable = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hashTable[args[i]] = args[i + 1];
        }
        return hashTable;
    }

    /// <summary>
    /// 指定位置へ移動する (position or x, y, z; islocal)
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Clean(args), "move");
    }

    /// <summary>
    /// 指定位置から今の位置へ移動する: the object jumps to the given place at once and moves back.
    /// </summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Dictionary<string, object> cleanArgs = Clean(args);
        bool local = GetBool(cleanArgs, "islocal");
        Vector3 original = local ? target.transform.localPosition : target.transform.position;
        SetPosition(target.transform, local, GetTargetVector(cleanArgs, original));
        cleanArgs.Remove("x");
        cleanArgs.Remove("y");
        cleanArgs.Remove("z");
        cleanArgs["position"] = original;
        Launch(target, cleanArgs, "move");
    }

    /// <summary>
    /// 回転を加える (amount or x, y, z in degrees, in the object's own space)
    /// </summary>
    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, Clean(args), "rotate");
    }

    /// <summary>
    /// 値を from から to へ変化させ、onupdate に毎フレーム渡す
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, Clean(args), "value");
    }

    static Dictionary<string, object> Clean(Hashtable args)
    {
        Dictionary<string, object> cleanArgs = new Dictionary<string, object>();
        foreach (DictionaryEntry entry in args)
        {
            cleanArgs[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        return cleanArgs;
    }

    static void Launch(GameObject target, Dictionary<string, object> args, string type)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.type = type;
        tween.delay = GetFloat(args, "delay", 0f);
        tween.time = GetFloat(args, "time", 1f);
        tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        tween.loopType = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        tween.isLocal = GetBool(args, "islocal");
    }

    static float GetFloat(Dictionary<string, object> args, string key, float defaultValue)
    {
        object value;
        return args.TryGetValue(key, out value) ? Convert.ToSingle(value) : defaultValue;
    }

    static bool GetBool(Dictionary<string, object> args, string key)
    {
        object value;
        return args.TryGetValue(key, out value) && (bool)value;
    }

    static Vector3 GetTargetVector(Dictionary<string, object> args, Vector3 current)
    {
        Vector3 result = args.ContainsKey("position") ? (Vector3)args["position"] : current;
        result.x = GetFloat(args, "x", result.x);
        result.y = GetFloat(args, "y", result.y);
        result.z = GetFloat(args, "z", result.z);
        return result;
    }

    static void SetPosition(Transform target, bool local, Vector3 position)
    {
        if (local)
        {
            target.localPosition = position;
        }
        else
        {
            target.position = position;
        }
    }

    void Update()
    {
        if (isDone)
        {
            return;
        }
        if (!isStarted)
        {
            delay -= Time.deltaTime;
            if (delay > 0f)
            {
                return;
            }
            TweenStart();
        }

        runningTime += Time.deltaTime;
        float percentage = time > 0f ? Mathf.Clamp01(runningTime / time) : 1f;
        Apply(Ease(easeType, percentage));
        if (percentage >= 1f)
        {
            TweenComplete();
        }
    }

    /// <summary>
    /// Takes the start values when the delay is over and stops a running tween of the same kind.
    /// </summary>
    void TweenStart()
    {
        isStarted = true;
        if (type != "value")
        {
            foreach (iTween other in GetComponents<iTween>())
            {
                if (other != this && other.type == type && other.isStarted && !other.isDone)
                {
                    other.Dispose();
                }
            }
        }

        if (type == "move")
        {
            fromVector = isLocal ? transform.localPosition : transform.position;
            toVector = GetTargetVector(args, fromVector);
        }
        else if (type == "rotate")
        {
            toVector = GetTargetVector(args, args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero);
            appliedRotation = Vector3.zero;
        }
        else
        {
            fromValue = GetFloat(args, "from", 0f);
            toValue = GetFloat(args, "to", 0f);
        }
    }

    void Apply(float eased)
    {
        if (type == "move")
        {
            SetPosition(transform, isLocal, fromVector + (toVector - fromVector) * eased);
        }
        else if (type == "rotate")
        {
            Vector3 rotation = toVector * eased;
            transform.Rotate(rotation - appliedRotation);
            appliedRotation = rotation;
        }
        else
        {
            CallBack("onupdate", fromValue + (toValue - fromValue) * eased);
        }
    }

    void TweenComplete()
    {
        if (loopType == LoopType.loop)
        {
            // A loop starts again from the first values; a rotation keeps turning on from where it is.
            runningTime = 0f;
            appliedRotation = Vector3.zero;
        }
        else
        {
            Dispose();
        }
        CallBack("oncomplete", null);
    }

    void Dispose()
    {
        isDone = true;
        enabled = false;
        Destroy(this);
    }

    /// <summary>
    /// Sends the named method to the callback's target (the tweened object by default), with the
    /// callback's params when given, else with the value (onupdate of ValueTo).
    /// </summary>
    void CallBack(string key, object value)
    {
        object method;
        if (!args.TryGetValue(key, out method))
        {
            return;
        }
        object target;
        GameObject receiver = args.TryGetValue(key + "target", out target) ? (GameObject)target : gameObject;
        object callbackParams;
        if (args.TryGetValue(key + "params", out callbackParams))
        {
            receiver.SendMessage((string)method, callbackParams);
        }
        else if (value != null)
        {
            receiver.SendMessage((string)method, value);
        }
        else
        {
            receiver.SendMessage((string)method);
        }
    }

    static float Ease(EaseType easeType, float x)
    {
        switch (easeType)
        {
            case EaseType.easeInCubic:
                return x * x * x;
            case EaseType.easeOutQuad:
                return x * (2f - x);
            case EaseType.easeInOutCubic:
                return EaseInOut(x, 3);
            case EaseType.easeInOutQuart:
                return EaseInOut(x, 4);
            case EaseType.easeInOutQuint:
                return EaseInOut(x, 5);
            case EaseType.easeOutExpo:
                return x >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * x);
            default:
                return x;
        }
    }

    static float EaseInOut(float x, int power)
    {
        if (x < 0.5f)
        {
            return (float)(Math.Pow(2, power - 1) * Math.Pow(x, power));
        }
        return 1f - (float)Math.Pow(-2 * x + 2, power) / 2f;
    }
}
