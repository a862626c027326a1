/*
 * Keeps the client's copy of user data sent by the server: bag items, the draw pool and draw
 * results, activities, claimed mission ids and opened question-bank ids, plus a server-time
 * record. Each Unmarshal method clears its list and then fills it from a JSON array, so a call
 * replaces the old contents rather than appending to them. Field values go through GameDataPool's
 * string and int helpers. The lookup methods scan their int lists in order. ServerTime and
 * UserDataManager each expose a shared static Instance.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

namespace selnoLio
{
    /// <summary>
    /// Holds one server time reply and converts between Unix seconds and local DateTime values.
    /// </summary>
    class ServerTime
    {
        public uint unix_time;
        public string result = string.Empty;
        public string datetime_str = string.Empty;

        public ServerTime()
        {
        }

        public void Unmarshal(JsonData json)
        {
            result = GameDataPool.GetStringJsonData(json, "result");
            if ("success" == result)
            {
            }

            // A negative int wraps to a large uint under C#'s default unchecked cast.
            unix_time = (uint)GameDataPool.GetIntJsonData(json, "unix_time");
            datetime_str = GameDataPool.GetStringJsonData(json, "datetime_str");
        }

        public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
        {
            // Unix timestamp is seconds past epoch
            System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // The epoch value has Unspecified kind, which ToLocalTime treats as UTC. A timestamp
            // of 3600 therefore gives one hour past the epoch, shown in the device's local time.
            dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
            return dtDateTime;
        }

        /// <summary>   
        /// 将c# DateTime时间格式转换为Unix时间戳格式   
        /// </summary>   
        /// <param name="dateTime">时间</param>   
        /// <returns>double</returns>   
        public static double DateTimeToUnixTimestamp(DateTime dateTime)
        {
            // The epoch is moved to local time before subtracting, and subtraction ignores
            // DateTime.Kind, so the input is taken as local time.
            return (dateTime - new DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds;
        }

        public static ServerTime Instance = new ServerTime();
    }

    public class MoneyData
    {
        public int m_money;
        public int m_persist1;
        public int m_persist2;

        public MoneyData()
        {
        }
    }

    public class ItemInfo
    {
        public bool used;
        public string code = string.Empty;
        public string name = string.Empty;
        public string pic = string.Empty;
        public string desc = string.Empty;
        public string info = string.Empty;
        public int stuffId;
        public int count;
        public string url = string.Empty;
        public int type;
        public int expireTime;
        public int updatedTime;
        public string matchName = string.Empty;

        /// <summary>
        /// JSON keys differ from some field names: pic comes from "img", url from "award_url",
        /// expireTime from "expire" and updatedTime from "updated".
        /// </summary>
        public ItemInfo(JsonData json)
        {
            code = GameDataPool.GetStringJsonData(json, "code");
            // Any nonzero "used" value counts as true.
            used = (GameDataPool.GetIntJsonData(json, "used") == 0 ? false : true);
            name = GameDataPool.GetStringJsonData(json, "name");
            desc = GameDataPool.GetStringJsonData(json, "desc");
            type = GameDataPool.GetIntJsonData(json, "type");
            stuffId = GameDataPool.GetIntJsonData(json, "stuffid");
            // Unlike the other fields, "info" is read directly rather than through a helper. Each
            // of its elements is appended with a trailing newline, so ["a","b"] gives "a\nb\n".
            JsonData infojd = json["info"];
            for (int k = 0; k < infojd.Count; k++)
            {
                info = info + (string)infojd[k] + "\n";
            }
            count = GameDataPool.GetIntJsonData(json, "count");
            pic = GameDataPool.GetStringJsonData(json, "img");
            url = GameDataPool.GetStringJsonData(json, "award_url");
            expireTime = GameDataPool.GetIntJsonData(json, "expire");
            updatedTime = GameDataPool.GetIntJsonData(json, "updated");
            matchName = GameDataPool.GetStringJsonData(json, "match_name");
        }
    };

    public class DrawItemInfo
    {
        public int id;
        public string name = string.Empty;
        public int count;
        public string pic = string.Empty;

        public int item_id;
        public int value_id;

        public int type;
        public int level;

        public int is_get;

        /// <summary>
        /// Each field is read from the JSON key of the same name; is_get is not read here.
        /// </summary>
        public DrawItemInfo(JsonData json)
        {
            id = GameDataPool.GetIntJsonData(json, "id");
            name = GameDataPool.GetStringJsonData(json, "name");
            count = GameDataPool.GetIntJsonData(json, "count");
            pic = GameDataPool.GetStringJsonData(json, "pic");

            item_id = GameDataPool.GetIntJsonData(json, "item_id");
            value_id = GameDataPool.GetIntJsonData(json, "value_id");

            type = GameDataPool.GetIntJsonData(json, "type");
            level = GameDataPool.GetIntJsonData(json, "level");

        }
    };

    public class ActivityInfo
    {
        public string title = string.Empty;
        public string content = string.Empty;

        public ActivityInfo(JsonData json)
        {
            title = GameDataPool.GetStringJsonData(json, "title");
            content = GameDataPool.GetStringJsonData(json, "content");
        }
    };

    #region UserDataMgr
    public class UserDataManager
    {
        /// <summary>
        /// A single shared manager that the Unmarshal methods fill in place.
        /// </summary>
        public static UserDataManager Instance = new UserDataManager();

        public string m_zs_rank_text = string.Empty;
        public int m_zs_score;
        public int m_zs_score_next;


        public string m_prize_url = string.Empty;        

        public List<ItemInfo> m_items = new List<ItemInfo>();
        public List<DrawItemInfo> m_drawItems = new List<DrawItemInfo>(); //可抽取
        public int m_drawVersion;
        public List<int> m_drawResult = new List<int>(); //抽到的奖品id，与DrawItemInfo.id对应
        public List<ActivityInfo> m_activitys = new List<ActivityInfo>();
        public List<int> m_missions = new List<int>();
        public List<int> m_tiku = new List<int>();

        public UserDataManager()
        {
        }

        public void UnmarshalActivitys(JsonData json)
        {
            m_activitys.Clear();

            for (int idx = 0; idx < json.Count; idx++)
            {
                JsonData subj = json[idx];

                ActivityInfo info = new ActivityInfo(subj);
                m_activitys.Add(info);
            }
        }

        public void UnmarshalBagItems(JsonData json)
        {
            m_items.Clear();

            // Items are read only when "total" is above 0; otherwise the bag stays empty even if
            // "items" holds entries.
            int total = GameDataPool.GetIntJsonData(json, "total");
            if (total > 0)
            {
                JsonData itemj = json["items"];
                for (int i = 0; i < itemj.Count; i++)
                {
                    JsonData subj = itemj[i];

                    ItemInfo info = new ItemInfo(subj);
                    m_items.Add(info);
                }
            }
        }

        public void UnmarshalDrawDefault(JsonData json)
        {
            m_drawItems.Clear();

            // Stores the pool version next to the items that are read from the "item" array.
            m_drawVersion = GameDataPool.GetIntJsonData(json, "version");
            JsonData itemj = json["item"];
            for (int i = 0; i < itemj.Count; i++)
            {
                JsonData subj = itemj[i];
                DrawItemInfo item = new DrawItemInfo(subj);
                m_drawItems.Add(item);
            }
        }

        public void UnmarshalQueryDrawReturn(JsonData json)
        {
            m_drawResult.Clear();

            for (int i = 0; i < json.Count; i++)
            {
                JsonData one = json[i];
                // Null elements are skipped. Other elements go through ToString and int.Parse, so
                // 3 and "5" both parse, while a value such as 2.5 throws and leaves the list
                // partly filled.
                if (null != one)
                {
                    string id = one.ToString();
                    m_drawResult.Add(int.Parse(id));
                }
            }
        }

        /// <summary>
        /// Fills the claimed mission ids that GetRewardMissionLingquByID searches, using the same
        /// parsing as the draw results.
        /// </summary>
        public void UnmarshalRewardMission(JsonData json)
        {
            m_missions.Clear();
            for (int i = 0; i < json.Count; i++)
            {
                JsonData one = json[i];
                if (null != one)
                {
                    string misId = one.ToString();
                    m_missions.Add(int.Parse(misId));
                }
            }
        }

        /// <summary>
        /// Fills the opened bank ids that GetTikuOpened searches, using the same parsing as the
        /// draw results.
        /// </summary>
        public void UnmarshalTiku(JsonData json)
        {
            m_tiku.Clear();
            for (int i = 0; i < json.Count; i++)
            {
                JsonData one = json[i];
                if (null != one)
                {
                    string item = one.ToString();
                    m_tiku.Add(int.Parse(item));
                }
            }
        }

        public DrawItemInfo GetDrawItemByIndex(int idx)
        {
            // An out-of-range index returns null instead of throwing.
            if (idx < 0 || idx >= m_drawItems.Count)
            {
                return null;
            }

            return m_drawItems[idx];
        }

        /// <summary>
        /// True only if the id appears in the last list passed to UnmarshalTiku.
        /// </summary>
        public bool GetTikuOpened(int tikuid)
        {
            for (int i = 0; i < m_tiku.Count; i++)
            {
                if (tikuid == m_tiku[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only if the id appears in the last list passed to UnmarshalRewardMission.
        /// </summary>
        public bool GetRewardMissionLingquByID(int rankid)
        {
            for (int i = 0; i < m_missions.Count; i++)
            {
                if (rankid == m_missions[i])
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion
}
