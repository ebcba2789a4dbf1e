using UnityEngine;

/// <summary>
/// シーンに1つだけ置くコンポーネントの基底クラス
/// Instance finds the component in the scene on first use and caches it; a destroyed instance
/// reads as null, so the next access searches again.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    /// <summary>
    /// シーン内のインスタンスを返す
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }
}
