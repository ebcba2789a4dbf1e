/*
 * Runs a page transition when the button is pressed, preferring a recorded back flow. If
 * BackFlowInfoManager holds a back entry it replays that entry. Otherwise it builds a flow logic
 * object from the class named by the assigned TextAsset, copies the Inspector settings into it,
 * and passes it to PageFlowManager.Flow with back-stacking always on. With no TextAsset assigned,
 * Flow receives null logic.
 */
using UnityEngine;
using Dortefen.PageFlow;

namespace Dortefen.PageFlow
{
    // 戻りフローボタン

    public class PageBackFlowButton : ButtonBase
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
        /// Copied into the flow logic as IsVisibleCommonHeader, and only when a flow logic asset is
        /// assigned.
        /// </summary>
        [SerializeField]
        private bool isVisibleCommonHeader = true;

        [SerializeField]
        private bool isVisibleCommonMenu = true;

        // フェードパターン

        [SerializeField]
        private PageFlowConst.PageFlowFadePattern fadePattern = PageFlowConst.PageFlowFadePattern.AllFade;

        /// <summary>
        /// Both branches end in a manager call, so the press itself keeps no state between presses.
        /// </summary>
        protected override void OnThisPress()
        {
            // A stored back entry wins over every Inspector setting below; those settings only
            // matter when the stack is empty.
            if (BackFlowInfoManager.Instance.ExistBackStack())
            {
                // 戻りフローを実行
                BackFlowInfoManager.Instance.BackFlow();
            }
            else
            {
                // ----- アルゴリズム切り替え -----

                AbstractFlowLogic abstractFlowLogicObje = null;                     //初期化
                // The asset's name must be a full type name that Type.GetType can resolve, such as
                // an AbstractFlowLogic subclass with a parameterless constructor.
                if (flowLogic != null)
                {
                    // 取得したアルゴリズムをインスタンス化して実行

                    //flowLogic.name:"FlowLogicButton"(Type.GetType)->FlowLogicButtonクラスの型情報(Type)を取得
                    //Activator.CreateInstance:指定した型（クラス）のインスタンスを作る
                    abstractFlowLogicObje = (AbstractFlowLogic) System.Activator.CreateInstance(System.Type.GetType(flowLogic.name));

                    //アルゴリズムクラスのメンバ変数、データを設定
                    if (abstractFlowLogicObje != null)
                    {
                        // 次の画面のキー
                        abstractFlowLogicObje.NextScreenId = nextScreenId;
                        abstractFlowLogicObje.IsVisibleCommonHeader = isVisibleCommonHeader;
                        abstractFlowLogicObje.IsVisibleCommonMenu = isVisibleCommonMenu;
                        // Hands the pressing button's GameObject to the logic so its process
                        // coroutines can refer to it.
                        abstractFlowLogicObje.ButtonObject = gameObject;
                    }

                }

                // ----- 画面遷移 -----
                PageFlowManager.Instance.Flow(abstractFlowLogicObje, fadePattern, flowPattern, true);
            }
        }
    }

}
