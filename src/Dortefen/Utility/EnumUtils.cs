/*
 * Returns one declared enum value at random; the integer Range excludes its upper bound, so
 * indexes run 0 to Length-1.
 */
namespace Dortefen.Utility
{
    /// <summary>
    /// 列挙型の便利関数
    /// </summary>
    public static class EnumUtils
    {
        /// <summary>
        /// 列挙型の値を一つランダムに返す
        /// </summary>
        public static T Random<T>() where T : struct, System.Enum
        {
            T[] values = (T[])System.Enum.GetValues(typeof(T));
            return values[UnityEngine.Random.Range(0, values.Length)];
        }
    }
}
