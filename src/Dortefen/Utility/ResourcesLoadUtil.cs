using UnityEngine;

namespace Dortefen.Utility
{
    /// <summary>
    /// Resources からのロードをまとめたクラス
    /// </summary>
    public static class ResourcesLoadUtil
    {
        /// <summary>
        /// Resources から GameObject(プレハブ)を読み込む
        /// </summary>
        /// <param name="path">Resources 以下のパス（拡張子なし）</param>
        /// <param name="isErrorLog">見つからない時にエラーログを出すかどうか</param>
        /// <returns>プレハブ、無ければ null</returns>
        public static GameObject GetGameObj(string path, bool isErrorLog = true)
        {
            GameObject obj = Resources.Load<GameObject>(path);
            if (obj == null && isErrorLog)
            {
                Debug.LogError("ResourcesLoadUtil: not found " + path);
            }
            return obj;
        }
    }
}
