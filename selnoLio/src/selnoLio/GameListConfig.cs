/*
 * Turns the server's match list JSON into MatchConfig objects, each carrying its question bank
 * entries, reward columns and a second reward list. GameListConfig keeps two independent lists,
 * both read from a "matches" array: regular matches looked up by index, and a second set looked up
 * by video type. Each Unmarshal call clears and rebuilds its own list, so MatchConfig references
 * taken earlier keep the old data.
 */
using selnoLio;
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;


namespace selnoLio
{
	//开奖奖励
	public class Reward
	{
		public string column_desc;
		public int rank_start;
		public int rank_end;
		public int item_type;
		public int item_value;
		public int rank_id;

		/// <summary>
		/// Built from one element of a match's reward_columns array; absent keys leave fields at
		/// empty or 0 through the GameDataPool helpers.
		/// </summary>
		public Reward(JsonData jsonData)
		{	
			column_desc = GameDataPool.GetStringJsonData(jsonData, "column_desc");
			rank_start = GameDataPool.GetIntJsonData(jsonData, "rank_start");
			rank_end = GameDataPool.GetIntJsonData(jsonData, "rank_end");
			item_type = GameDataPool.GetIntJsonData(jsonData, "item_type");
			item_value = GameDataPool.GetIntJsonData(jsonData, "item_value");
			rank_id = GameDataPool.GetIntJsonData(jsonData, "rank_id");

		}
	}

    public class MelmelinReward
    {
        public int reward_column;
        public int item_type;
        public int item_value;
        /// <summary>
        /// Built from one element of melmelin_rewards, with the same defaulting as Reward.
        /// </summary>
        public MelmelinReward(JsonData jsonData)
        {
            reward_column = GameDataPool.GetIntJsonData(jsonData, "reward_column");
            item_type = GameDataPool.GetIntJsonData(jsonData, "item_type");
            item_value = GameDataPool.GetIntJsonData(jsonData, "item_value");

        }
    }
    /// <summary>
    /// Has no JSON constructor; its fields are filled by whatever code creates it.
    /// </summary>
    public class OfflineReward
    {
        public int item_id;
        public string item_icon;
        public string item_name;
        public string item_grade;
        public string item_getway;
        public string item_type;
        public string item_desc;
        public int reward_column;
        public int reward_organ;
        public string url;
    }

    //比赛信息
    public class MatchConfig
	{
		public int id;
		public string name;
		public string flagIconUrl;
		public int rank_type;
		public int start_day;
		public int start_time;
		public int end_day;
		public int end_time;
		public List<string> question_bank = new List<string>();
		public string rank_text;
		public int saleid;
		public float lock_money;
		public string icon;
		public string tips;
		public int question_type;
		public int videoType;
		public List<Reward> reward_columns = new List<Reward>();
        public List<MelmelinReward> melmelin_rewards = new List<MelmelinReward>();

		public MatchConfig(JsonData json)
		{
			id = GameDataPool.GetIntJsonData(json, "id");
			name = GameDataPool.GetStringJsonData(json, "name");
			flagIconUrl = GameDataPool.GetStringJsonData(json, "flagIconUrl");
			rank_type = GameDataPool.GetIntJsonData(json, "rank_type");
			start_day = GameDataPool.GetIntJsonData(json, "start_day");
			start_time = GameDataPool.GetIntJsonData(json, "start_time");
			end_day = GameDataPool.GetIntJsonData(json, "end_day");
			end_time = GameDataPool.GetIntJsonData(json, "end_time");
			rank_text = GameDataPool.GetStringJsonData(json, "rank_text");
			saleid = GameDataPool.GetIntJsonData(json, "saleid");
			// Read with the float helper, which parses the string form, so whole and decimal
			// amounts both load.
			lock_money = GameDataPool.GetFloatJsonData(json, "lock_money");
			icon = GameDataPool.GetStringJsonData(json, "icon");
			tips = GameDataPool.GetStringJsonData(json, "tips");
			question_type = GameDataPool.GetIntJsonData(json, "question_type");
			videoType = GameDataPool.GetIntJsonData(json, "videoType");

			// Unlike the scalar fields above, question_bank, reward_columns and melmelin_rewards
			// are read without a key check, so each must be present as an array in every match.
			question_bank.Clear();

			int count = json["question_bank"].Count;

			for (int i = 0; i < count; i++)
			{
				JsonData jd = json["question_bank"][i];
				// Null entries are skipped, so question_bank can be shorter than the JSON array.
				if (jd != null)
				{
					question_bank.Add(jd.ToString());
				}
			}

			reward_columns.Clear();

			for (int i = 0; i < json["reward_columns"].Count; i++)
			{
				Debug.Log("new reward_columns" + json["reward_columns"][i]);
				reward_columns.Add(new Reward(json["reward_columns"][i]));
			}

            melmelin_rewards.Clear();

            for (int i = 0; i < json["melmelin_rewards"].Count; i++)
            {
                Debug.Log("new melmelin_rewards" + json["melmelin_rewards"][i]);
                melmelin_rewards.Add(new MelmelinReward(json["melmelin_rewards"][i]));
            }
        }
	}

	//比赛列表
	class GameListConfig
	{
		public static GameListConfig Instance = new GameListConfig();
		public List <MatchConfig> m_matchs = new List<MatchConfig> ();

        public GameListConfig()
		{
		}

		public void Unmarshal(JsonData json)
		{
            // Replaces the whole list; positions follow the JSON array order, which is the index
            // GetMatchConfig takes.
            m_matchs.Clear();
            for (int i = 0; i < json["matches"].Count; i++)
            {
                Debug.Log("new matches" + json["matches"][i]);
                m_matchs.Add(new MatchConfig(json["matches"][i]));
            }
        }

		public MatchConfig GetMatchConfig(int idx)
		{
			// Out-of-range indexes return null rather than throwing: with 3 matches, idx 3 or -1
			// gives null.
			if(idx < 0 || idx >= m_matchs.Count)
			{
				return null;
			}

			return m_matchs[idx];
		}


		/// <summary>
		/// Filled only by UnmarshalZSMatches and kept apart from m_matchs, even though both read a
		/// "matches" array.
		/// </summary>
		public List <MatchConfig> m_zsmatchs = new List<MatchConfig>();




		public void UnmarshalZSMatches(JsonData json)
		{
			m_zsmatchs.Clear();
			for(int i = 0; i < json["matches"].Count; i++)
			{
				Debug.Log("new ZSMatches" + json["matches"][i]);
				m_zsmatchs.Add(new MatchConfig(json["matches"][i]));
			}
		}

		/// <summary>
		/// Linear search that returns the first match, in JSON order, whose videoType equals the
		/// argument, or null if none does; a later entry with a repeated video type is never
		/// returned.
		/// </summary>
		public MatchConfig GetZSMatchConfigByVideoType(int videoType)
		{
			for (int i = 0; i < m_zsmatchs.Count; i++)
			{
				if (m_zsmatchs[i].videoType == videoType)
				{
					return m_zsmatchs[i];
				}
			}

			return null;
		}		
	}
}
