/*
 * Caches the scene objects named EnemyParent, PlayerParent and UICamera in static fields. Each is
 * looked up with GameObject.Find on first use and again whenever the cached reference compares
 * equal to null.
 */
using UnityEngine;

public static class PolyVaderObjectManager
{
    private static GameObject enemyParentObject;
    private static GameObject playerParentObject;
    private static GameObject UICameraObject;

    /// <summary>
    /// 敵の親オブジェクトを返す
    /// 登録されていない場合は、登録も行う
    /// </summary>
    /// <returns></returns>
    public static GameObject GetEnemyParentObject()
    {
        // Unity's == null is also true for destroyed objects, so a stale reference from an
        // unloaded scene gets replaced here. If no active object has the name, Find returns null
        // and the next call searches again.
        if (enemyParentObject == null)
        {
            enemyParentObject = GameObject.Find("EnemyParent");
        }

        return enemyParentObject;
    }

    /// <summary>
    /// プレイヤーの親オブジェクトを返す
    /// 登録されていない場合は、登録も行う
    /// </summary>
    /// <returns></returns>
    public static GameObject GetPlayerParent()
    {
        if (playerParentObject == null)
        {
            playerParentObject = GameObject.Find("PlayerParent");
        }

        return playerParentObject;
    }

    /// <summary>
    /// UIカメラのオブジェクトを返す
    /// 登録されていない場合は、登録も行う
    /// </summary>
    /// <returns></returns>
    public static GameObject GetUICameraObject()
    {
        if (UICameraObject == null)
        {
            UICameraObject = GameObject.Find("UICamera");
        }

        return UICameraObject;
    }
}
