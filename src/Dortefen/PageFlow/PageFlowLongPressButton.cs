/*
 * Runs PageFlowButton's transition only on a long press. Start turns long press on, the normal
 * press does nothing, and the long-press override calls the base press handler.
 */
namespace Dortefen.PageFlow
{
    // 長押し対応フローボタン

    public class PageFlowLongPressButton : PageFlowButton
    {
        protected override void Start()
        {
            base.Start();

            // 長押しを有効化

            IsEnabledLongPress = true;
        }

        protected override void OnThisPress()
        {
            // 通常の押下では何もしない
        }

        protected override void OnThisLongPress()
        {
            base.OnThisLongPress();

            // 長押し時にフローボタンの処理を実行
            base.OnThisPress();
        }
    }
}
