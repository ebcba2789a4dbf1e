/*
 * Builds a flow logic object from the class named by the assigned TextAsset and starts a page
 * transition with it. The Inspector settings are copied into that object, then
 * PageFlowManager.Flow is called with the fade and flow patterns. Unlike the back button, the
 * Inspector decides whether this transition is pushed onto the back stack. With no asset assigned,
 * Flow is still called, with null logic.
 */
using UnityEngine;
using Dortefen.PageFlow;

namespace Dortefen.PageFlow
{
    // フローボタン

    public class PageFlowButton : ButtonBase
    {
        // 次の画面のキー

        [SerializeField]
        protected string nextScreenId;

        // フローロジック
        // 指定なしなら何もしない

        [SerializeField]
        private TextAsset flowLogic = null;

        // フローパターン

        [SerializeField]
        private PageFlowConst.PageFlowPattern flowPattern = PageFlowConst.PageFlowPattern.Normal;

        /// <summary>
        /// Passed to the logic as IsVisibleCommonHeader, so the target page's header can be shown
        /// or hidden per button.
        /// </summary>
        [SerializeField]
        private bool isVisibleCommonHeader = true;

        [SerializeField]
        private bool isVisibleCommonMenu = true;

        // 戻りフローを積むかどうか

        [SerializeField]
        private bool isStackBackFlow = true;

        // フェードパターン

        [SerializeField]
        private PageFlowConst.PageFlowFadePattern fadePattern = PageFlowConst.PageFlowFadePattern.AllFade;

        /// <summary>
        /// A new logic instance is created on every press, so no values carry over between
        /// transitions.
        /// </summary>
        protected override void OnThisPress()
        {
            // ----- アルゴリズム切り替え ------ //オブジェクト生成

            AbstractFlowLogic abstractFlowLogic = null; 
            // Reflection uses the asset's name as the type name, so renaming the asset changes
            // which class gets created.
            if (flowLogic != null)
            { 
                // 取得したアルゴリズムをインスタンス化して実行

                //flowLogic.name:"FlowLogicButton"(Type.GetType)->FlowLogicButtonクラスの型情報(Type)を取得
                //Activator.CreateInstance:指定した型（クラス）のインスタンスを作る
                abstractFlowLogic = (AbstractFlowLogic)System.Activator.CreateInstance(System.Type.GetType(flowLogic.name));

                //アルゴリズムクラスのメンバ変数、データを設定
                if (abstractFlowLogic != null)
                {
                    // 次の画面のキー

                    abstractFlowLogic.NextScreenId = nextScreenId;
                    abstractFlowLogic.IsVisibleCommonHeader = isVisibleCommonHeader;
                    abstractFlowLogic.IsVisibleCommonMenu = isVisibleCommonMenu;
                    // Lets the logic reach the button that triggered the transition.
                    abstractFlowLogic.ButtonObject = gameObject;
                }
            }

            // ページ遷移 
            PageFlowManager.Instance.Flow(abstractFlowLogic, fadePattern, flowPattern, isStackBackFlow);
        }
    }
}
