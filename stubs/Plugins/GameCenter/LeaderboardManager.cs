// Stand-in for the leaderboard service (Casual.GameCenter.LeaderboardManager): keeps the best score per board.
using System;
using System.Collections.Generic;

namespace Casual.GameCenter
{
    /// <summary>
    /// リーダーボード管理クラス
    /// Scores go in only while signed in; each board keeps its best, and the board is shown as printed lines.
    /// </summary>
    public class LeaderboardManager
    {
        static LeaderboardManager instance;

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static LeaderboardManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LeaderboardManager();
                }
                return instance;
            }
        }

        Dictionary<int, int> bestScores = new Dictionary<int, int>();

        /// <summary>
        /// スコアを送信する; the board keeps the higher of the old best and this score.
        /// </summary>
        public void SubmitScore(int score, int leaderboardIndex)
        {
            if (!GameCenterServiceManager.Instance.IsConnect())
            {
                Console.WriteLine("leaderboard: score " + score + " not sent (not signed in)");
                return;
            }
            int best;
            if (!bestScores.TryGetValue(leaderboardIndex, out best) || score > best)
            {
                bestScores[leaderboardIndex] = score;
            }
            Console.WriteLine("leaderboard: board " + leaderboardIndex + " score " + score + " sent (best " + bestScores[leaderboardIndex] + ")");
        }

        /// <summary>
        /// リーダーボードを表示する
        /// </summary>
        public void ShowLeaderboard()
        {
            if (!GameCenterServiceManager.Instance.IsConnect())
            {
                Console.WriteLine("leaderboard: not signed in");
                return;
            }
            if (bestScores.Count == 0)
            {
                Console.WriteLine("leaderboard: board 0: no score");
                return;
            }
            List<int> boards = new List<int>(bestScores.Keys);
            boards.Sort();
            foreach (int board in boards)
            {
                Console.WriteLine("leaderboard: board " + board + ": best " + bestScores[board]);
            }
        }
    }
}
