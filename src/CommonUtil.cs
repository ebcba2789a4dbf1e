/*
 * Small static helpers for building vectors and colours, picking a random point in a box, setting
 * the layer of a whole hierarchy and checking the platform.
 */
using UnityEngine;

/// <summary>
/// 共通で使う小さな便利関数
/// </summary>
public static class CommonUtil
{
    /// <summary>
    /// Vector3を作る
    /// </summary>
    public static Vector3 SetVector3(float x, float y, float z)
    {
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Vector2を作る
    /// </summary>
    public static Vector2 SetVector2(float x, float y)
    {
        return new Vector2(x, y);
    }

    /// <summary>
    /// 0～1の値からColorを作る
    /// </summary>
    public static Color SetColor(float r, float g, float b, float a)
    {
        return new Color(r, g, b, a);
    }

    /// <summary>
    /// 0～255の値からColorを作る（アルファ省略時は255）
    /// </summary>
    public static Color SetColorWith255(float r, float g, float b, float a = 255f)
    {
        // Each 0–255 channel is divided by 255: (255, 128, 0) gives about (1, 0.502, 0, 1).
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// 軸ごとにminとmaxの間のランダムな値を持つVector3を返す
    /// </summary>
    public static Vector3 GetRandomRangeVec3(Vector3 min, Vector3 max)
    {
        // Each axis is drawn independently with Unity's float Random.Range, which includes both
        // min and max.
        return new Vector3(
            Random.Range(min.x, max.x),
            Random.Range(min.y, max.y),
            Random.Range(min.z, max.z));
    }

    /// <summary>
    /// オブジェクトと全ての子孫のレイヤーを設定する
    /// </summary>
    public static void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;
        foreach (Transform child in obj.transform)
        {
            // Walks depth first, so every descendant gets the layer, inactive children included.
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    /// <summary>
    /// iOSで動作しているかどうか
    /// </summary>
    public static bool IsIOS()
    {
        // In the host, Scene.Load sets the platform from the --ios option.
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }
}
