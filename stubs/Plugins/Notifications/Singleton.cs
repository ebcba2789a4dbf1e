// Stand-in for the notification plug-in's singleton base (SA.Common.Pattern.Singleton<T>): a plain lazily made instance.
namespace SA.Common.Pattern
{
    /// <summary>
    /// シングルトン基底クラス
    /// </summary>
    public abstract class Singleton<T> where T : class, new()
    {
        static T instance;

        /// <summary>
        /// 唯一のインスタンス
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
}
