using UnityEngine;
using UnityEngine.EventSystems;

namespace Dortefen.PageFlow
{
    /// <summary>
    /// 押下と長押しを扱うボタンの基底クラス
    /// Releasing the pointer calls OnThisPress. With long press enabled, holding the pointer for
    /// LongPressSeconds (unscaled time) calls OnThisLongPress instead, and the release that follows
    /// does nothing. Presses are ignored while a page transition runs. The press sound plays with
    /// the call that the button acts on: OnThisPress, or OnThisLongPress when long press is enabled.
    /// </summary>
    public class ButtonBase : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// 長押しと判定するまでの秒数
        /// </summary>
        public const float LongPressSeconds = 0.5f;

        /// <summary>
        /// 押下時の SE
        /// </summary>
        [SerializeField]
        private PageFlowConst.ButtonPressSE buttonPressSE = PageFlowConst.ButtonPressSE.Decide;

        [SerializeField]
        private bool isEnabledLongPress = false;

        private bool isPressing;
        private bool isLongPressed;
        private float pressTime;

        /// <summary>
        /// 長押しを有効にするかどうか
        /// </summary>
        protected bool IsEnabledLongPress
        {
            get { return isEnabledLongPress; }
            set { isEnabledLongPress = value; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected virtual void Start()
        {
        }

        void Update()
        {
            if (!isPressing || !isEnabledLongPress || isLongPressed)
            {
                return;
            }
            pressTime += Time.unscaledDeltaTime;
            if (pressTime >= LongPressSeconds)
            {
                isLongPressed = true;
                PlayPressSE();
                OnThisLongPress();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (IsTransition())
            {
                return;
            }
            isPressing = true;
            isLongPressed = false;
            pressTime = 0.0f;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!isPressing)
            {
                return;
            }
            isPressing = false;
            if (isLongPressed || IsTransition())
            {
                return;
            }
            if (!isEnabledLongPress)
            {
                PlayPressSE();
            }
            OnThisPress();
        }

        /// <summary>
        /// 押下時の処理
        /// </summary>
        protected virtual void OnThisPress()
        {
        }

        /// <summary>
        /// 長押し時の処理
        /// </summary>
        protected virtual void OnThisLongPress()
        {
        }

        private void PlayPressSE()
        {
            if (PageFlowManager.Instance != null)
            {
                PageFlowManager.Instance.PlayButtonSE(buttonPressSE);
            }
        }

        private static bool IsTransition()
        {
            return PageFlowManager.Instance != null && PageFlowManager.Instance.IsTransition();
        }
    }
}
