/*
 * Finds scene objects and their components by name, turning a failed lookup into a
 * HelperLoadDlgException instead of a null result. The by-name lookups search with GameObject.Find
 * and log the name before throwing. GetComponent checks a component on an object the caller
 * already holds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    /// <summary>
    /// Thrown by every lookup in Helper, with the failed name or type in its message.
    /// </summary>
    public class HelperLoadDlgException : Exception
    {
        public HelperLoadDlgException(string msg) : base(msg)
        {

        }
    }
    class Helper
    {
        public static Vector2 INVALID_POS = new Vector2(5000f, 5000f);
        public static Vector2 CENTER_POS = new Vector2(0f, 0f);
        public static string GOTO_SIGN_UP_TEXT = "您还没有报名,请报名";

        public Helper() { }
        public static void Debug() 
        {
 
        }

        public static GameObject GetGameObject(string ctrlName) 
        {
            // GameObject.Find returns only active objects, so an inactive one also ends in the
            // throw below.
            GameObject go = GameObject.Find(ctrlName);
            if (go == null)
            {
                UnityEngine.Debug.Log(string.Format("ERROR : DebugCTRLValid is failed! [ {0} ]", ctrlName));
                throw new HelperLoadDlgException("加载失败：" + ctrlName);
            }

            return go;
        }

        public static  T GetComponentType<T>(string compName) 
        {
            GameObject go = GameObject.Find(compName);
            if (go == null)
            {
                UnityEngine.Debug.Log(string.Format("ERROR : GetComponentType is failed! [ {0} ]", compName));
                throw new HelperLoadDlgException("加载失败：" + compName);
            }            

            T t = go.GetComponent<T>();
            if (t == null)
            {
                // The log and message name the requested type, not the object that lacked it.
                UnityEngine.Debug.Log(string.Format("ERROR : GetComponentType type =  [ {0} ]", typeof(T).ToString()));
                throw new HelperLoadDlgException("获取类型失败：" + typeof(T).ToString());
            }
            
            return t;
        }

		public static T GetComponent<T>(GameObject go) 
		{			
			// Unlike GetComponentType, no search or log happens here.
			T  t = go.GetComponent<T>();
			if(t == null)
			{
				throw new HelperLoadDlgException("加载失败：" + typeof(T).ToString());
			}
			
			return t;
		}
    }
}
