/*
 * Routes the page-flow fade hooks to the shared FadeManager singleton. Normal fades run PlayAll
 * over 0.3 seconds and the slow variants over 1.0 second. IsFadeIn and IsFadeOut both return the
 * same FadeManager.IsFade() state.
 */
using Dortefen.Fade;

namespace Dortefen.PageFlow
{
    /// <summary>
    /// ページフローのフェードマネージャー
    /// 
    /// ページフローシーンのフェード演出を行う
    /// </summary>
    public class PageFlowFadeManager : AbstractPageFlowFadeManager
    {
        public override void PlayFadeIn()
        {
            // Normal page transitions use a 0.3-second duration. PlaySlowFadeIn and
            // PlaySlowFadeOut make the same call with 1.0.
            FadeManager.Instance.PlayAll(FadeManager.FadeType.In, 0.3f);
        }

        public override void PlayFadeOut()
        {
            FadeManager.Instance.PlayAll(FadeManager.FadeType.Out, 0.3f);
        }

        public override bool IsFadeIn()
        {
            return FadeManager.Instance.IsFade();
        }

        public override bool IsFadeOut()
        {
            return FadeManager.Instance.IsFade();
        }

        public override void PlaySlowFadeIn()
        {
            FadeManager.Instance.PlayAll(FadeManager.FadeType.In, 1.0f);
        }

        public override void PlaySlowFadeOut()
        {
            FadeManager.Instance.PlayAll(FadeManager.FadeType.Out, 1.0f);
        }
    }
}
