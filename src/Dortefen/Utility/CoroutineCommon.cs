/*
 * Runs delayed callbacks as coroutines on one hidden runner object that this class creates and
 * keeps. The callback still fires when the object that asked is disabled or destroyed, and both
 * public calls share the runner through GetRunner.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Dortefen.Utility
{
    /// <summary>
    /// 専用の実行用オブジェクト上でコルーチンを動かすクラス
    /// 呼び出し元のオブジェクトが無効・破棄されても処理は呼ばれる
    /// </summary>
    public static class CoroutineCommon
    {
        /// <summary>
        /// コルーチン実行用のコンポーネント
        /// </summary>
        private class CoroutineRunner : MonoBehaviour
        {
        }

        private static CoroutineRunner runner;

        /// <summary>
        /// 実行用オブジェクトを取得する（無い、または破棄済みなら作り直す）
        /// </summary>
        private static CoroutineRunner GetRunner()
        {
            // A destroyed Unity object compares equal to null, so a runner lost with its scene is
            // replaced here by a fresh one.
            if (runner == null)
            {
                GameObject obj = new GameObject("CoroutineCommonRunner");
                runner = obj.AddComponent<CoroutineRunner>();
            }
            return runner;
        }

        /// <summary>
        /// 指定秒数(スケールされた時間)後に処理を呼ぶ
        /// </summary>
        public static void CallWaitForSeconds(float seconds, Action action)
        {
            GetRunner().StartCoroutine(WaitForSecondsCoroutine(seconds, action));
        }

        /// <summary>
        /// フレームの最後に処理を呼ぶ
        /// </summary>
        public static void CallWaitForEndOfFrame(Action action)
        {
            GetRunner().StartCoroutine(WaitForEndOfFrameCoroutine(action));
        }

        private static IEnumerator WaitForSecondsCoroutine(float seconds, Action action)
        {
            // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the action waits
            // until time runs again.
            yield return new WaitForSeconds(seconds);
            action();
        }

        private static IEnumerator WaitForEndOfFrameCoroutine(Action action)
        {
            yield return new WaitForEndOfFrame();
            action();
        }
    }
}
