// Stand-in for the analytics service (Dortefen.Analytics.SimpleGoogleAnalytics): hits are printed, not sent.
using System;

namespace Dortefen.Analytics
{
    /// <summary>
    /// アナリティクス送信クラス
    /// Each hit prints one "analytics: ..." line, only while CanRequest is true.
    /// </summary>
    public class SimpleGoogleAnalytics
    {
        static SimpleGoogleAnalytics instance;

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static SimpleGoogleAnalytics Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SimpleGoogleAnalytics();
                }
                return instance;
            }
        }

        /// <summary>Whether hits are sent.</summary>
        public bool CanRequest { get; set; } = true;

        /// <summary>
        /// 画面表示を送信する
        /// </summary>
        public void TrackScreenview(string screenName)
        {
            if (CanRequest)
            {
                Console.WriteLine("analytics: screen " + screenName);
            }
        }

        /// <summary>
        /// イベントを送信する
        /// </summary>
        public void TrackEvent(string category, string action, string label, int value = 0)
        {
            if (CanRequest)
            {
                Console.WriteLine("analytics: event " + category + " / " + action + " / " + label + " / " + value);
            }
        }
    }
}
