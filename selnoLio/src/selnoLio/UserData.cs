/*
 * Holds the player's profile, server addresses and item counts, filled from server JSON and partly
 * kept on the device. Parse loads the full login payload, and RefreshUserData updates only the
 * currency and ticket counts. The save and read pair stores the login-related subset as JSON in a
 * file under Application.persistentDataPath. All JSON access goes through the GameDataPool
 * getters, so absent keys become empty strings, 0 or false.
 */
using LitJson;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    public class UserData 
    {
        /// <summary>
        /// id is read through the int getter, so only values within int range load.
        /// </summary>
        public long id, orgid;
		public string orgname = string.Empty, created = string.Empty, updated = string.Empty, nickname = string.Empty, head = string.Empty;
        public int role;
        public string provinceId = string.Empty, provinceName = string.Empty, cityId = string.Empty, cityName = string.Empty, districtId = string.Empty, districtName = string.Empty, schoolId = string.Empty;
		public string fUserId = string.Empty, schoolName = string.Empty, realName = string.Empty, grade = string.Empty, phone = string.Empty, mxUserId = string.Empty, channel = string.Empty, birth_year = string.Empty, birth_month = string.Empty, IP = string.Empty, HttpURL = string.Empty, Statistics = string.Empty, Prize = string.Empty, MatchURL = string.Empty, prizeurl = string.Empty, message = string.Empty, zscpImgUrl = string.Empty, unionId = string.Empty, guid = string.Empty, password = string.Empty;
		public int sex, Money, hp, Port, hpMoney, hpCount, zigeMoney, zigeCount, tanghulu, binggun, ticket_prize, ticket_match, buy_book, is_show, videoType;
        public int loginWay;                                        //登陆方式 0 qq 1 微信
        /// <summary>
        /// Saved as the string "1" or "0" rather than as a bool, unlike m_showguide.
        /// </summary>
        public bool m_overdue;
        public bool m_showguide;
        private string GetStringJsonData(JsonData jsonData, string key)
        {
            return GameDataPool.GetStringJsonData(jsonData, key);        
        }

        private int GetIntJsonData(JsonData jsonData, string key)
        {
            return GameDataPool.GetIntJsonData(jsonData, key);
        }

        private bool GetBoolJsonData(JsonData jsonData, string key)
        {
            return GameDataPool.GetBoolJsonData(jsonData, key);
        }
        /// <summary>
        /// Partial refresh that changes only money, hp, both ticket counts, tanghulu and binggun;
        /// an absent key sets that count to 0.
        /// </summary>
        public void RefreshUserData(JsonData jsonData)
        {
            Money = GetIntJsonData(jsonData, "money");
            hp = GetIntJsonData(jsonData, "hp");
            ticket_match = GetIntJsonData(jsonData, "ticket_match");
            ticket_prize = GetIntJsonData(jsonData, "ticket_prize");
            tanghulu = GetIntJsonData(jsonData, "tanghulu");
            binggun = GetIntJsonData(jsonData, "binggun");
        }

        /// <summary>
        /// Overwrites every field it lists, so a key missing from the payload resets that field to
        /// empty or 0. loginWay, unionId, m_overdue and m_showguide are not touched here; they come
        /// from the local file or other code.
        /// </summary>
        public void Parse(JsonData jsonData)
        {
            id = GetIntJsonData(jsonData, "id");
            orgname = GetStringJsonData(jsonData, "orgname");
            created = GetStringJsonData(jsonData, "created");
            updated = GetStringJsonData(jsonData, "updated");
            nickname = GetStringJsonData(jsonData, "nickname");
            head = GetStringJsonData(jsonData, "head");
            role = GetIntJsonData(jsonData, "role");
            provinceId = GetStringJsonData(jsonData, "provinceId");
            provinceName = GetStringJsonData(jsonData, "provinceName");
            cityId = GetStringJsonData(jsonData, "cityId");
            cityName = GetStringJsonData(jsonData, "cityName");
            districtId = GetStringJsonData(jsonData, "districtId");
            districtName = GetStringJsonData(jsonData, "districtName");
            schoolId = GetStringJsonData(jsonData, "schoolId");
            fUserId = GetStringJsonData(jsonData, "fUserId");
            schoolName = GetStringJsonData(jsonData, "schoolName");
            realName = GetStringJsonData(jsonData, "realName");
            grade = GetStringJsonData(jsonData, "grade");
            phone = GetStringJsonData(jsonData, "phone");
            mxUserId = GetStringJsonData(jsonData, "mxUserId");
            channel = GetStringJsonData(jsonData, "channel");
            birth_year = GetStringJsonData(jsonData, "birth_year");
            birth_month = GetStringJsonData(jsonData, "birth_month");

            // The server's guid and password replace the copies read from the local file, and
            // SaveUserDataToLocal writes them back.
            guid = GetStringJsonData(jsonData, "guid");
            password = GetStringJsonData(jsonData, "password");
            sex = GetIntJsonData(jsonData, "sex");
            Money = GetIntJsonData(jsonData, "money");
            hp = GetIntJsonData(jsonData, "hp");
            IP = GetStringJsonData(jsonData, "ip");
            Port = GetIntJsonData(jsonData, "port");
            HttpURL = GetStringJsonData(jsonData, "http");
            Statistics = GetStringJsonData(jsonData, "statistics");
            Prize = GetStringJsonData(jsonData, "prize");
            MatchURL = GetStringJsonData(jsonData, "matchurl");
            hpMoney = GetIntJsonData(jsonData, "hpMoney");
            hpCount = GetIntJsonData(jsonData, "hpCount");
            prizeurl = GetStringJsonData(jsonData, "prizeurl");
            tanghulu = GetIntJsonData(jsonData, "tanghulu");
            binggun = GetIntJsonData(jsonData, "binggun");
            ticket_prize = GetIntJsonData(jsonData, "ticket_prize");
            ticket_match = GetIntJsonData(jsonData, "ticket_match");
            buy_book = GetIntJsonData(jsonData, "buy_book");
            is_show = GetIntJsonData(jsonData, "is_show");
            message = GetStringJsonData(jsonData, "message");
            videoType = GetIntJsonData(jsonData, "videoType");
        }

        //写文件
        public void WriteFile(string path, string str)
        {
            // A StreamWriter given only a path creates the file or overwrites it, so each save
            // replaces the previous contents.
            using (StreamWriter sw = new StreamWriter(path))
            {
                sw.Write(str);
            }
        }

        //读文件
        public string ReadFile(string path)
        {
            if(File.Exists(path))
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    return sr.ReadToEnd();
                }
            }
            // A missing file yields an empty string, which ReadUserDataFromLocal treats as nothing
            // saved.
            return string.Empty;
        }

        //保存UserData到本地
        public void SaveUserDataToLocal()
        {
            // Only these nine values are written; the rest of the profile is not kept on the
            // device.
            JsonData jd = new JsonData();
            jd["loginWay"] = loginWay;
            jd["unionId"] = unionId;
            jd["guid"] = guid;
            jd["password"] = password;
            jd["sex"] = sex;
            jd["nickname"] = nickname;
            jd["head"] = head;
            jd["overdue"] = m_overdue ? "1" : "0";
            jd["showguide"] = m_showguide;
            Debug.Log("SaveUserData loginWay " + loginWay + " nickname " + nickname);
            // ReadUserDataFromLocal builds the same path, and the two must stay in step or saved
            // data will not be found.
            string path = Application.persistentDataPath + "/LocalUserData";
            WriteFile(path, jd.ToJson());

        }

        //读取
        public void ReadUserDataFromLocal()
        {
            string path = Application.persistentDataPath + "/LocalUserData";
            Debug.Log("userDataPath is " + path);
            string json = ReadFile(path);
            // With no file or an empty file, every field keeps its current value. Otherwise these
            // nine fields are replaced, and absent keys default to empty, 0 or false.
            if (!string.IsNullOrEmpty(json))
            {
                Debug.Log("UserData is read, length " + json.Length);
                JsonData jd = JsonMapper.ToObject(json);
                loginWay = GetIntJsonData(jd, "loginWay");
                unionId = GetStringJsonData(jd, "unionId");
                guid = GetStringJsonData(jd, "guid");
                password = GetStringJsonData(jd, "password");
                sex = GetIntJsonData(jd, "sex");
                nickname = GetStringJsonData(jd, "nickname");
                head = GetStringJsonData(jd, "head");
                // Only the exact string "1" restores true; anything else, including a missing key,
                // gives false.
                m_overdue = GetStringJsonData(jd, "overdue") == "1" ? true : false;
                m_showguide = GetBoolJsonData(jd, "showguide");
            }
        }
    }
}
