using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵ダメージ音の設定
/// The damage sound ids in combo order; the last one repeats for longer combos.
/// </summary>
public class SoundDataSettings : ScriptableObject
{
    /// <summary>コンボ数ごとのダメージ音ID</summary>
    public List<int> list = new List<int>();
}
