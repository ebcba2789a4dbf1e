/// <summary>
/// シーンに依存しないデータの基底クラス
/// The single instance is made on first access and lives for the whole run.
/// </summary>
public class SingletonData<T> where T : class, new()
{
    static T instance;

    /// <summary>
    /// インスタンスを返す（無ければ生成する）
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
