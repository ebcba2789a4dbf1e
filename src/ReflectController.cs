using UnityEngine;

/// <summary>
/// リフレクター（弾を反射する壁）
/// </summary>
public class ReflectController : MonoBehaviour
{
    /// <summary>
    /// 反射面の角度（自身のZ回転）を返す
    /// </summary>
    public float GetReflectAngle()
    {
        return transform.eulerAngles.z;
    }
}
