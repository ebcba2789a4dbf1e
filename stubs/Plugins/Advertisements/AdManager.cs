// Stand-in for the ad service plug-in (Casual.Advertisements): prints what it does, every ad is ready and watched.
using System;

namespace Casual.Advertisements
{
    /// <summary>
    /// 広告管理クラス
    /// Footer banner, interstitial (shown once every InterstitialInterval counted plays) and reward videos.
    /// Ads are ready by default and call back at once as if watched; a test may change the answers.
    /// </summary>
    public class AdManager
    {
        public enum AdType
        {
            Footer,
        }

        public enum AdInterstitialPattern
        {
            Interstitial,
        }

        public enum AdMoviePattern
        {
            Movie,
            Movie2,
            UnityAdsMovie,
        }

        static AdManager instance;

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static AdManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AdManager();
                }
                return instance;
            }
        }

        /// <summary>Whether an ad is loaded and can be shown (answer; default true).</summary>
        public bool IsAdReady { get; set; } = true;

        /// <summary>Whether a shown ad is watched to the end (answer; default true), else the failed callback runs.</summary>
        public bool IsAdWatched { get; set; } = true;

        /// <summary>Counted plays needed before an interstitial is shown.</summary>
        public int InterstitialInterval { get; set; } = 5;

        /// <summary>Plays counted since the last interstitial.</summary>
        public int InterstitialCount { get; private set; }

        /// <summary>Whether the footer banner is shown.</summary>
        public bool IsFooterShown { get; private set; }

        /// <summary>
        /// 初期化: the footer is hidden and the interstitial count starts at zero.
        /// </summary>
        public void Init()
        {
            IsFooterShown = false;
            InterstitialCount = 0;
            Console.WriteLine("ad: init");
        }

        /// <summary>
        /// 広告を表示する (printed only when the state changes)
        /// </summary>
        public void EnableAd(AdType type)
        {
            if (!IsFooterShown)
            {
                IsFooterShown = true;
                Console.WriteLine("ad: " + type + " shown");
            }
        }

        /// <summary>
        /// 広告を非表示にする (printed only when the state changes)
        /// </summary>
        public void DisableAd(AdType type)
        {
            if (IsFooterShown)
            {
                IsFooterShown = false;
                Console.WriteLine("ad: " + type + " hidden");
            }
        }

        /// <summary>
        /// インタースティシャルの間隔をカウントアップする
        /// </summary>
        public void InterstitialIntervalCountUp()
        {
            InterstitialCount++;
            Console.WriteLine("ad: interstitial count " + InterstitialCount + "/" + InterstitialInterval);
        }

        /// <summary>
        /// インタースティシャルを表示する間隔に達したかどうか
        /// </summary>
        public bool IsShowInterstitialInterval()
        {
            return InterstitialCount >= InterstitialInterval;
        }

        /// <summary>
        /// インタースティシャルの間隔を初期化する
        /// </summary>
        public void InterstitialIntervalInit()
        {
            InterstitialCount = 0;
        }

        /// <summary>
        /// インタースティシャルの準備ができているか
        /// </summary>
        public bool IsPreparedInterstitial(AdInterstitialPattern pattern)
        {
            return IsAdReady;
        }

        /// <summary>
        /// 動画リワードの準備ができているか
        /// </summary>
        public bool IsPreparedMovieReward(AdMoviePattern pattern)
        {
            return IsAdReady;
        }

        /// <summary>
        /// インタースティシャルを表示する: calls back at once, closed when watched, else failed.
        /// </summary>
        public void ShowInterstitialAd(AdInterstitialPattern pattern, Action onClosed, Action onFailed)
        {
            Show(pattern.ToString(), onClosed, onFailed);
        }

        /// <summary>
        /// 動画リワードを表示する: calls back at once, success when watched, else failed.
        /// </summary>
        public void ShowMovieAd(AdMoviePattern pattern, Action onSuccess, Action onFailed)
        {
            Show(pattern.ToString(), onSuccess, onFailed);
        }

        void Show(string name, Action onWatched, Action onFailed)
        {
            bool isWatched = IsAdReady && IsAdWatched;
            Console.WriteLine("ad: " + name + (isWatched ? " watched" : " failed"));
            Action callback = isWatched ? onWatched : onFailed;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
