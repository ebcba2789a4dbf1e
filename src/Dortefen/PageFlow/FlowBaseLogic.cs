using System.Collections;

namespace Dortefen.PageFlow
{
    /// <summary>
    /// フローロジックの基底クラス
    /// The three processes do nothing; a logic overrides only the ones it needs.
    /// </summary>
    public class FlowBaseLogic : AbstractFlowLogic
    {
        /// <summary>
        /// 前処理(フェードアウト前)
        /// </summary>
        public override IEnumerator ExecutePreProcess()
        {
            yield break;
        }

        /// <summary>
        /// 中間処理(画面を読み込んだ後、フェードイン前)
        /// </summary>
        public override IEnumerator ExecuteIntermediateProcess()
        {
            yield break;
        }

        /// <summary>
        /// 後処理(フェードイン後)
        /// </summary>
        public override IEnumerator ExecutePostProcess()
        {
            yield break;
        }
    }
}
