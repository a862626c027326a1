/*
 * 排位赛排行管理器
 */

using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace selnoLio
{
    /// <summary>
    /// One row of a ranking list; RankIndex stays -1 unless the row carries a ranking key.
    /// </summary>
    public class MatchRankData
    {
        public int MatchID;

        public long Score;
        public int Count;
        public int RankIndex = -1;
        public string Name;
        public int Id;
        public int UID;
        public string Head;
        public int IsPlayer;


        /// <summary>
        /// Every key except ranking is required and read with direct casts that expect the exact
        /// JSON types. A null row only logs and leaves the fields as they were.
        /// </summary>
        public void Deserialize(JsonData data)
        {
            if (data != null)
            {
                Id = (int)data["id"];
                Name = (string)data["name"];
                Head = (string)data["headurl"];
                MatchID = (int)data["matchid"];
                // Score is a long field but is read as an int value.
                Score = (int)data["score"];
                if (data.Keys.Contains("ranking"))
                {
                    RankIndex = (int)data["ranking"];
                }
                Count = (int)data["count"];
                UID = (int)data["uid"];
                IsPlayer = (int)data["isplayer"];
            }
            else
            {
                Debug.Log("数据是空");
            }
        }
    }
    /// <summary>
    /// Ranking data for one match: the player's own row in UserRank and the surrounding rows in
    /// RankList.
    /// </summary>
    public class MatchRankListData
    {
        public int MatchID;
        public bool MyselfInRank;

        public bool mysqlInMatch;

        public MatchRankData UserRank = new MatchRankData();
        public List<MatchRankData> RankList = new List<MatchRankData>();
        public void Unmarshal(JsonData data)
        {
            MatchID = GameDataPool.GetIntJsonData(data, "index");
            Debug.Log("matchid = " + MatchID);
            string content = GameDataPool.GetStringJsonData(data, "ranklist");
            // An absent or null ranklist means the player has no entry; UserRank then keeps
            // whatever it held before.
            if (string.IsNullOrEmpty(content))
            {
                Debug.Log("UserInMatch = false;");
                mysqlInMatch = false;
            }
            else
            {
                mysqlInMatch = true;
                UserRank.Deserialize(data["ranklist"]);
            }

            // Rows are appended, so callers must clear RankList before a repeat Unmarshal, as
            // RankManager does. A row whose id equals UserRank.Id sets MyselfInRank, which this
            // method never sets back to false.
            for (int i = 0; i < data["search_range"].Count; i++)
            {
                MatchRankData item = new MatchRankData();
                item.Deserialize(data["search_range"][i]);
                if (item.Id == UserRank.Id)
                {
                    Debug.Log("contain");
                    MyselfInRank = true;
                }

                RankList.Add(item);
            }
        }
    }

    /// <summary>
    /// Caches one MatchRankListData per match id and reuses it across refreshes of that match.
    /// </summary>
    public class RankManager
    {

        public static RankManager Instance = new RankManager();

        public Dictionary<int, MatchRankListData> IndivTournamentRankList = new Dictionary<int, MatchRankListData>();



        public void LianxisaiUnmarshal(JsonData data)
        {
            // Status 0 marks success; any other value only logs and leaves the cache unchanged.
            if ((int)data["status"] == 0)
            {
                //解析数据
                int matchID = (int)data["index"];
                if (IndivTournamentRankList.ContainsKey(matchID))
                {
                    // Clearing first keeps the appended rows from piling up when the same match is
                    // refreshed.
                    IndivTournamentRankList[matchID].RankList.Clear();
                }
                else
                {
                    IndivTournamentRankList[matchID] = new MatchRankListData();
                }

                IndivTournamentRankList[matchID].Unmarshal(data);
            }
            else
            {
                Debug.Log("获取排位赛周排行榜失败");
            }
        }


    }
}
