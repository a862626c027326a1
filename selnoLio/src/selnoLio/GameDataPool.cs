/*
 * Holds static login state and the shared UserData, plus helpers that read typed values out of
 * LitJson objects. Each getter checks that the key exists and its value is non-null before
 * converting, and otherwise returns a default. Parsers elsewhere can therefore read optional
 * fields without their own checks.
 */
using selnoLio;
using System;
using UnityEngine;
using LitJson;

namespace selnoLio
{
    public class GameDataPool
    {
        private static GameDataPool _instance = new GameDataPool();
        public static string s_account = string.Empty;

        public static string s_password = string.Empty;

        public static UserData s_ud = new UserData();

        public static GameDataPool Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Returns an empty string when jsonData is null, the key is absent or its value is null.
        /// </summary>
        public static string GetStringJsonData(JsonData jsonData, string key)
        {
            if (jsonData != null)
            {
                if (jsonData.Keys.Contains(key))
                {
                    if (jsonData[key] != null)
                    {
                        return jsonData[key].ToString();
                    }
                }
            }
            return string.Empty;
        }

        public static int GetIntJsonData(JsonData jsonData, string key)
        {
            if (jsonData != null)
            {
                if (jsonData.Keys.Contains(key))
                {
                    if (jsonData[key] != null)
                    {
                        // The explicit conversion expects the value to hold an integer; a missing
                        // or null key returns 0 instead.
                        return (int)jsonData[key];
                    }
                }
            }
            return 0;
        }

        public static bool GetBoolJsonData(JsonData jsonData, string key)
        {
            if (jsonData != null)
            {
                if (jsonData.Keys.Contains(key))
                {
                    if (jsonData[key] != null)
                    {
                        return (bool)jsonData[key];
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads through the value's string form and float.Parse, so both 6 and 6.5 in the JSON
        /// load. A missing or null key keeps "0.0" and gives 0. Unlike the getters above, jsonData
        /// must be non-null here.
        /// </summary>
        public static float GetFloatJsonData(JsonData jsonData, string key)
        {
            string s = "0.0";
            if (jsonData.Keys.Contains(key))
            {
                if (jsonData[key] != null)
                {
                    s = jsonData[key].ToString();
                }
            }

            if (string.IsNullOrEmpty(s))
            {
                Debug.Log("从json里面读取" + key + "的值是空");
            }
            else
            {
                Debug.Log("从json里面读取" + key + "的值是" + s);
            }

            return float.Parse(s);
        }

        /// <summary>
        /// Converts through long before narrowing to uint; like the float reader, it needs a
        /// non-null jsonData.
        /// </summary>
        public static uint GetUintJsonData(JsonData jsonData, string key)
        {
            if (jsonData.Keys.Contains(key))
            {
                if (jsonData[key] != null)
                {
                    return (uint)(long)jsonData[key];
                }
            }
            return 0;
        }
    }
}
