// Stand-in for the ad service plug-in's reward-video button (Casual.Advertisements): shows the video through AdManager.
using UnityEngine;
using UnityEngine.Events;

namespace Casual.Advertisements
{
    /// <summary>
    /// 動画リワードボタン
    /// A click runs onStart, shows the pattern's reward video, runs onReward when it is watched and onEnd after
    /// either outcome.
    /// </summary>
    public class AdMovieRewardButton : MonoBehaviour
    {
        [SerializeField]
        private AdManager.AdMoviePattern moviePattern;

        [SerializeField]
        private UnityEvent onStart = new UnityEvent();

        [SerializeField]
        private UnityEvent onReward = new UnityEvent();

        [SerializeField]
        private UnityEvent onEnd = new UnityEvent();

        /// <summary>
        /// 動画リワードを表示する (the Button's onClick calls it)
        /// </summary>
        public void OnClick()
        {
            onStart.Invoke();
            AdManager.Instance.ShowMovieAd(moviePattern, () =>
            {
                onReward.Invoke();
                onEnd.Invoke();
            }, onEnd.Invoke);
        }
    }
}
