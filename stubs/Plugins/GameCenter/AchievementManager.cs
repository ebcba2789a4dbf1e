// Stand-in for the achievement service (Casual.GameCenter.AchievementManager): one achievement per tenth stage.
using System;
using System.Collections.Generic;

namespace Casual.GameCenter
{
    /// <summary>
    /// 実績管理クラス
    /// Each tenth stage cleared in a mode ("normal_stage10", "hell_stage20", ...) is an achievement, reported
    /// once and remembered in SaveDataManager's achievement data (ids joined with commas).
    /// </summary>
    public class AchievementManager
    {
        static AchievementManager instance;

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static AchievementManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AchievementManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// 新しく解放された実績の一覧: every tenth stage up to the stage now cleared that is not yet saved.
        /// </summary>
        public List<string> GetNewReleaseAchievementList()
        {
            List<string> saved = LoadIds();
            List<string> list = new List<string>();
            int clearedStage = SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1;
            for (int stage = 10; stage <= clearedStage; stage += 10)
            {
                string id = (UserData.isHellMode ? "hell_stage" : "normal_stage") + stage;
                if (!saved.Contains(id))
                {
                    list.Add(id);
                }
            }
            return list;
        }

        /// <summary>
        /// 実績を解放して送信する; an id already saved is not reported again.
        /// </summary>
        public void Add(string id)
        {
            List<string> saved = LoadIds();
            if (saved.Contains(id))
            {
                return;
            }
            saved.Add(id);
            SaveDataManager.SaveAchieveData(string.Join(",", saved));
            Console.WriteLine("leaderboard: achievement " + id + " reported");
        }

        List<string> LoadIds()
        {
            string data = SaveDataManager.LoadAchieveData();
            if (string.IsNullOrEmpty(data))
            {
                return new List<string>();
            }
            return new List<string>(data.Split(','));
        }
    }
}
