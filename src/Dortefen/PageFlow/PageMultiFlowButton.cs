/*
 * Starts a page transition whose target and logic object can be set at runtime through SetFlowData
 * instead of the Inspector. On press it uses the stored dynamic logic if there is one, otherwise
 * it creates one by reflection from the TextAsset's name. It then sets the stored screen id, hides
 * the common header and menu, and calls PageFlowManager.Flow.
 */
using UnityEngine;
using Dortefen.PageFlow;

namespace Dortefen.PageFlow
{
    // 複数フローボタン

    public class PageMultiFlowButton : ButtonBase
    {
        // フローロジック
        // 指定なしなら何もしない

        [SerializeField]
        private TextAsset flowLogic = null;

        // フローパターン

        [SerializeField]
        private PageFlowConst.PageFlowPattern flowPattern = PageFlowConst.PageFlowPattern.Normal;

        // フェードパターン

        [SerializeField]
        private PageFlowConst.PageFlowFadePattern fadePattern = PageFlowConst.PageFlowFadePattern.AllFade;

        // 戻りフローを積むかどうか

        [SerializeField]
        private bool isStackBackFlow = true;

        // 動的に制御するフローロジック

        private AbstractFlowLogic dynamicFlowLogic = null;

        // 次の画面のキー

        private string nextScreenId = string.Empty;

        // フローデータを設定する

        public void SetFlowData(AbstractFlowLogic dynamicFlowLogic, string nextScreenId)
        {
            // 動的状態のフローロジック

            this.dynamicFlowLogic = dynamicFlowLogic;

            // 遷移先

            this.nextScreenId = nextScreenId;
        }

        /// <summary>
        /// Without a prior SetFlowData call, nextScreenId stays string.Empty and that is what the
        /// logic receives.
        /// </summary>
        protected override void OnThisPress()
        {
            // ----- アルゴリズム切り替え -----

            AbstractFlowLogic abstractFlowLogic = null;
            // The dynamic logic is used only when a TextAsset is also assigned; without one, Flow
            // gets null even after SetFlowData.
            if (flowLogic != null)
            {
                // The stored object is reused, not copied, so each press writes new values into
                // the same instance.
                if (dynamicFlowLogic != null)
                {
                    // 動的に設定されたアルゴリズムを使用
                    abstractFlowLogic = dynamicFlowLogic;
                }
                else
                {
                    // 取得したアルゴリズムをインスタンス化して実行
                    abstractFlowLogic = (AbstractFlowLogic)System.Activator.CreateInstance(System.Type.GetType(flowLogic.name));
                }

                if (abstractFlowLogic != null)
                {
                    abstractFlowLogic.NextScreenId = nextScreenId;
                    // Header and menu are always hidden for this button, whatever the logic's
                    // defaults are.
                    abstractFlowLogic.IsVisibleCommonHeader = false;
                    abstractFlowLogic.IsVisibleCommonMenu = false;
                    abstractFlowLogic.ButtonObject = gameObject;
                }
            }

            // ページ遷移
            PageFlowManager.Instance.Flow(abstractFlowLogic, fadePattern, flowPattern, isStackBackFlow);
        }
    }
}
