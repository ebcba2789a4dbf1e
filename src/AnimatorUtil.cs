/*
 * Static helpers wrap Unity Animator calls and do nothing, or return a fixed fallback, when the
 * animator reference is null. Play starts a state and sets speed to 1, while Stop freezes the
 * animator by setting speed to 0, so the next Play undoes a Stop. The query methods read the
 * current state info of one layer and compare its normalized time or its name. That layer is the
 * one named Base Layer unless the caller names another layer or passes an index.
 */
using UnityEngine;

/// <summary>
/// アニメーションの再生制御及び状態取得を行う静的クラス
/// </summary>
public class AnimatorUtil
{
    /// <summary>
    /// 状態を指定してのアニメーション再生
    /// </summary>
    public static void Play(Animator animator, string stateName) {
        // A null animator is ignored, and Unity's overloaded null check also treats a destroyed
        // component as null here.
        if(animator == null) {
            return;
        }
        animator.Play(stateName);
        // Speed is reset after Play because Stop pauses by zeroing speed; without this a stopped
        // animator would switch state but stay frozen.
        animator.speed = 1f;
    }

    /// <summary>
    /// 状態を指定してのアニメーション再生（基礎レイヤー）
    /// </summary>
    public static void Play(Animator animator, string stateName, float nomalizedTime) {
        if (animator == null) {
            return;
        }
        // The layer index is looked up by name on every call; a normalized time of 0 starts the
        // state at its beginning and 0.5 at its midpoint.
        animator.Play(stateName, animator.GetLayerIndex("Base Layer"), nomalizedTime);
        animator.speed = 1f;
    }

    /// <summary>
    /// 状態を指定してのアニメーション再生（任意のレイヤー）
    /// </summary>
    public static void Play(Animator animator, string stateName, string layerName, float nomalizedTime)
    {
        if (animator == null)
        {
            return;
        }
        animator.Play(stateName, animator.GetLayerIndex(layerName), nomalizedTime);
        animator.speed = 1f;
    }

    /// <summary>
    /// アニメーションの再生停止
    /// </summary>
    public static void Stop(Animator animator) {
        if (animator == null) {
            return;
        }
        // Zero speed holds the current pose and time without leaving the state, and playback
        // resumes only when speed is set again, as each Play overload does.
        animator.speed = 0f;
    }

    /// <summary>
    /// アニメーションの再生中の正規化時間の取得
    /// </summary>
    public static float GetPlayTime(Animator animator) {
        if (animator != null) {
            // The integer part of normalizedTime counts completed loops and the fraction is
            // progress in the current loop, so 2.25 means a quarter of the way into the third
            // pass.
            return animator.GetCurrentAnimatorStateInfo(animator.GetLayerIndex("Base Layer")).normalizedTime;
        }
        // A null animator returns 0, the same value as a state that has just started.
        return 0;
    }

    /// <summary>
    /// Bool型のパラメータを指定値に変更する
    /// </summary>
    public static void SetBool(Animator animator, string paramName, bool value) {
        if (animator == null) {
            return;
        }

        animator.SetBool(paramName, value);
    }

    /// <summary>
    /// Int型のパラメータを指定値に変更する
    /// </summary>
    public static void SetInt(Animator animator, string paramName, int value) {
        if (animator == null) {
            return;
        }

        animator.SetInteger(paramName, value);
    }

    /// <summary>
    /// Float型のパラメータを指定値に変更する
    /// </summary>
    public static void SetFloat(Animator animator, string paramName, float value) {
        if (animator == null) {
            return;
        }

        animator.SetFloat(paramName, value);
    }

    /// <summary>
    /// アニメーション再生が一度きりの場合に、指定した割合再生されているかを返す
    /// </summary>
    /// <param name="playProgress">再生割合（０〜１）</param>
    public static bool IsPlayOnce(Animator animator, float playProgress = 1.0f) {
        if (animator == null) {
            // A null animator reports true, as if playback had already reached the requested
            // progress.
            return true;
        }
        // With playProgress 0.8, a normalizedTime of 0.75 gives false and 0.8 gives true; a
        // looping state also passes once its time grows past the threshold, because normalizedTime
        // keeps rising past 1.
        return animator.GetCurrentAnimatorStateInfo(animator.GetLayerIndex("Base Layer")).normalizedTime >= playProgress;
    }

    /// <summary>
    /// アニメーション再生が一度きりの場合に、指定した割合再生されているかを返す（レイヤー指定版）
    /// </summary>
    /// <param name="layerName">レイヤー名</param>
    /// <param name="playProgress">再生割合（０〜１）</param>
    public static bool IsPlayOnce(Animator animator, string layerName, float playProgress = 1.0f) {
        // A null or empty layer name is handled like a missing animator and also reports true.
        if (animator == null || string.IsNullOrEmpty(layerName)) {
            return true;
        }
        return animator.GetCurrentAnimatorStateInfo(animator.GetLayerIndex(layerName)).normalizedTime >= playProgress;
    }

    /// <summary>
    /// アニメーション再生が一度きりの場合に、指定した割合再生されているかを返す（レイヤー番号指定版）
    /// </summary>
    /// <param name="index">アニメーターレイヤーにおけるレイヤー番号</param>
    /// <param name="playProgress">再生割合（０〜１）</param>
    public static bool IsPlayOnce(Animator animator, int index, float playProgress = 1.0f) {
        if (animator == null) {
            // This overload reports false for a null animator, the opposite of the two overloads
            // above, so switching overloads changes the fallback result.
            return false;
        }
        // The index is passed straight through with no lookup, so it must be a valid layer number
        // of this animator.
        return animator.GetCurrentAnimatorStateInfo(index).normalizedTime >= playProgress;
    }

    /// <summary>
    /// アニメーション再生が終了しているかを返す
    /// </summary>
    public static bool IsEnd(Animator animator) {
        // Completion is tested by checking whether the Base Layer's current state matches the name
        // Exit.
        return AnimatorUtil.IsCurrentState(animator, "Base Layer", "Exit");
    }

    /// <summary>
    /// 現在の再生中のステートかどうかのチェック
    /// </summary>
    /// <param name="stateName">ステート名</param>
    public static bool IsCurrentState(Animator animator, string stateName) {
        if (animator == null || string.IsNullOrEmpty(stateName)) {
            return false;
        }
        // IsName accepts either the bare state name or the layer-qualified path, such as Base
        // Layer.Idle.
        return animator.GetCurrentAnimatorStateInfo(animator.GetLayerIndex("Base Layer")).IsName(stateName);
    }

    /// <summary>
    /// 現在の再生中のステートかどうかのチェック(レイヤー指定版)
    /// </summary>
    /// <param name="layerName">レイヤー名</param>
    /// <param name="stateName">ステート名</param>
    public static bool IsCurrentState(Animator animator, string layerName, string stateName) {
        // Any null or empty argument gives false, and no layer lookup runs.
        if (animator == null || string.IsNullOrEmpty(layerName) || string.IsNullOrEmpty(stateName)) {
            return false;
        }
        return animator.GetCurrentAnimatorStateInfo(animator.GetLayerIndex(layerName)).IsName(stateName);
    }
}
