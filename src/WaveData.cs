/// <summary>
/// ウェーブに置くオブジェクトの定義
/// </summary>
public static class WaveData
{
    /// <summary>
    /// オブジェクトの種類
    /// Only Enemy (the default) is a target; the other kinds are scenery that is never counted.
    /// </summary>
    public enum ObjectType
    {
        Enemy,
        Reflector,
        Blind,
    }
}
