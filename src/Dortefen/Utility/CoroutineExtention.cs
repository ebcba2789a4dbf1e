/*
 * Adds a delayed-call helper to any MonoBehaviour; unlike CoroutineCommon, the wait runs on the
 * caller itself.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Dortefen.Utility
{
    /// <summary>
    /// MonoBehaviour のコルーチン拡張
    /// </summary>
    public static class CoroutineExtention
    {
        /// <summary>
        /// 指定秒数(スケールされた時間)後に処理を呼ぶ。コルーチンは呼び出し元で動くので、
        /// 呼び出し元が無効になると呼ばれない
        /// </summary>
        public static void CallWaitForSeconds(this MonoBehaviour self, float seconds, Action action)
        {
            // Stopping or deactivating self ends the coroutine before action runs, so the callback
            // is then dropped.
            self.StartCoroutine(WaitForSecondsCoroutine(seconds, action));
        }

        private static IEnumerator WaitForSecondsCoroutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
