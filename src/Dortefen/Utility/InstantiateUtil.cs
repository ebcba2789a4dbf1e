using UnityEngine;

namespace Dortefen.Utility
{
    /// <summary>
    /// 親を指定してプレハブを生成するクラス
    /// 生成物はローカル座標ゼロ、回転なし、スケール1、親と同じレイヤーになる
    /// (必要な値は呼び出し側で後から設定する)
    /// </summary>
    public static class InstantiateUtil
    {
        /// <summary>
        /// プレハブを親の子として生成する
        /// </summary>
        public static GameObject Instantiate(GameObject parent, GameObject prefab)
        {
            GameObject obj = Object.Instantiate(prefab, parent.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            // The root only takes the parent's layer; callers set children themselves when needed.
            obj.layer = parent.layer;
            return obj;
        }

        /// <summary>
        /// Resources のパスからプレハブを読み込み、親の子として生成する
        /// </summary>
        public static GameObject Instantiate(GameObject parent, string path)
        {
            return Instantiate(parent, ResourcesLoadUtil.GetGameObj(path));
        }
    }
}
