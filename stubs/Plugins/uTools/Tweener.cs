// Stand-in for the uTools tween plug-in's base (uTools.Tweener): runs a factor from 0 to 1 over time while enabled.
using UnityEngine;

namespace uTools
{
    /// <summary>
    /// Tween base component. While enabled it waits "delay" seconds, then runs the factor from 0 to 1 over
    /// "duration" seconds (Once stops there and disables itself, Loop starts again, PingPong turns back).
    /// The plain component only runs the factor; TweenAlpha applies it.
    /// </summary>
    public class Tweener : MonoBehaviour
    {
        public enum Style
        {
            Once,
            Loop,
            PingPong,
        }

        public float delay;
        public float duration = 1f;
        public Style style = Style.Once;
        public bool ignoreTimeScale = true;

        float factor;
        float delayLeft;
        float direction = 1f;

        /// <summary>
        /// 進行度 (0 to 1)
        /// </summary>
        public float tweenFactor
        {
            get
            {
                return factor;
            }
            set
            {
                factor = Mathf.Clamp01(value);
            }
        }

        void Awake()
        {
            delayLeft = delay;
        }

        /// <summary>
        /// 最初の状態に戻す: factor 0 (applied at once) and the delay starts again.
        /// </summary>
        public void ResetToBeginning()
        {
            factor = 0f;
            direction = 1f;
            delayLeft = delay;
            OnUpdate(0f);
        }

        void Update()
        {
            float deltaTime = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (delayLeft > 0f)
            {
                delayLeft -= deltaTime;
                return;
            }
            factor += direction * (duration > 0f ? deltaTime / duration : 1f);
            if (style == Style.Loop && factor >= 1f)
            {
                factor -= 1f;
            }
            else if (style == Style.PingPong && (factor >= 1f || factor <= 0f))
            {
                factor = Mathf.Clamp01(factor);
                direction = -direction;
            }
            factor = Mathf.Clamp01(factor);
            OnUpdate(factor);
            if (style == Style.Once && factor >= 1f)
            {
                enabled = false;
            }
        }

        /// <summary>
        /// 進行度を反映する
        /// </summary>
        protected virtual void OnUpdate(float factor)
        {
        }
    }
}
