using UnityEngine;

namespace Dortefen.PageFlow
{
    /// <summary>
    /// UI の Button の onClick から呼ばれるボタン処理の基底クラス
    /// </summary>
    public class SimpleBaseButton : MonoBehaviour
    {
        /// <summary>
        /// ボタン処理を行ってよいか。ページ遷移中は false
        /// Without a PageFlowManager in the scene there is no transition, so it is true.
        /// </summary>
        protected bool CheckTransition()
        {
            return PageFlowManager.Instance == null || !PageFlowManager.Instance.IsTransition();
        }
    }
}
