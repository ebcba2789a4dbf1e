// Stand-in for the game service sign-in (Casual.GameCenter.GameCenterServiceManager): signs in at once when it may.
using System;

namespace Casual.GameCenter
{
    /// <summary>
    /// ゲームサービス接続管理クラス
    /// Init signs in when CanRequest is true; the result is the CanSignIn answer (true by default).
    /// </summary>
    public class GameCenterServiceManager
    {
        static GameCenterServiceManager instance;

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static GameCenterServiceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameCenterServiceManager();
                }
                return instance;
            }
        }

        /// <summary>Whether the service may be asked at all.</summary>
        public bool CanRequest { get; set; } = true;

        /// <summary>Whether a sign-in succeeds (answer; default true).</summary>
        public bool CanSignIn { get; set; } = true;

        bool isConnect;

        /// <summary>
        /// サインインする; every attempt replaces the connection state with its result.
        /// </summary>
        /// <param name="isLaunch">true when called at app start, false from the leaderboard button</param>
        public void Init(bool isLaunch)
        {
            if (!CanRequest)
            {
                isConnect = false;
                Console.WriteLine("leaderboard: sign-in not requested (service off)");
                return;
            }
            isConnect = CanSignIn;
            Console.WriteLine("leaderboard: " + (isConnect ? "signed in" : "sign-in failed"));
        }

        /// <summary>
        /// サインイン済みかどうか
        /// </summary>
        public bool IsConnect()
        {
            return CanRequest && isConnect;
        }
    }
}
