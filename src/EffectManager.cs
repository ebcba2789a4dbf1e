using System.Collections.Generic;
using UnityEngine;
using Dortefen.Utility;

/// <summary>
/// 演出エフェクトの管理
/// Effects are made as children of this object from the prefabs in Resources/Effects.
/// </summary>
public class EffectManager : SingletonBehaviour<EffectManager>
{
    /// <summary>
    /// 表示したままにして後で消すエフェクトの種類
    /// </summary>
    public enum EffectType
    {
        StageClear,
        BlockClear,
    }

    /// <summary>エフェクトの種類ごとのプレハブのパス</summary>
    private static readonly Dictionary<EffectType, string> effectPathMap = new Dictionary<EffectType, string>()
    {
        { EffectType.StageClear, "Effects/StageClearEffect" },
        { EffectType.BlockClear, "Effects/BlockClearEffect" },
    };

    /// <summary>反射エフェクトのプレハブのパス（自分で消える）</summary>
    private const string ReflectEffectPath = "Effects/ReflectEffect";

    /// <summary>表示中のエフェクト</summary>
    private Dictionary<EffectType, GameObject> effectObjMap = new Dictionary<EffectType, GameObject>();

    /// <summary>
    /// ステージクリアのエフェクトを表示する
    /// </summary>
    public void ShowStageClearEffect()
    {
        ShowEffect(EffectType.StageClear, CommonUtil.SetVector3(0f, 0f, 0f), 1f);
    }

    /// <summary>
    /// エフェクトを表示する
    /// The same kind shown again replaces the one on screen.
    /// </summary>
    /// <param name="type">種類</param>
    /// <param name="position">このオブジェクトからの位置</param>
    /// <param name="scale">大きさ</param>
    public void ShowEffect(EffectType type, Vector3 position, float scale)
    {
        DestroyEffect(type);

        GameObject effectObj = InstantiateUtil.Instantiate(gameObject, effectPathMap[type]);
        effectObj.transform.localPosition = position;
        effectObj.transform.localScale = CommonUtil.SetVector3(scale, scale, scale);
        effectObjMap[type] = effectObj;
    }

    /// <summary>
    /// 反射エフェクトを表示する
    /// </summary>
    /// <param name="position">ワールド座標</param>
    /// <param name="rotation">角度（オイラー角）</param>
    public void ShowReflectEffect(Vector3 position, Vector3 rotation)
    {
        GameObject effectObj = InstantiateUtil.Instantiate(gameObject, ReflectEffectPath);
        effectObj.transform.position = position;
        effectObj.transform.eulerAngles = rotation;
    }

    /// <summary>
    /// 表示中のエフェクトを消す
    /// </summary>
    public void DestroyEffect(EffectType type)
    {
        GameObject effectObj;
        if (effectObjMap.TryGetValue(type, out effectObj))
        {
            if (effectObj != null)
            {
                Destroy(effectObj);
            }
            effectObjMap.Remove(type);
        }
    }
}
