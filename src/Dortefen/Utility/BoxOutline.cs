using UnityEngine;

namespace Dortefen.Utility
{
    /// <summary>
    /// UI の文字や画像を四方に縁取るエフェクト
    /// 描画は行わないので、有効/無効(enabled)の状態だけを持つ
    /// </summary>
    public class BoxOutline : MonoBehaviour
    {
    }
}
