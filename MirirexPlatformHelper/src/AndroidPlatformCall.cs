/*
 * Forwards each platform request to the current Unity Android activity by calling a Java method of
 * the given name through Unity's JNI bridge. Init reads the activity from UnityPlayer, keeps it in
 * mainActivity, then calls the activity's init method. Every other method goes through SafeCall,
 * so Init must run first. If the lookup in Init throws, the exception is only logged and
 * mainActivity stays null. Later requests then log an error and do nothing.
 */
using UnityEngine;

namespace Mirirex.PlatformHelper
{
    public class AndroidPlatformCall : PlatformCall
    {
        private AndroidJavaClass androidClass;
        private AndroidJavaObject mainActivity;

        public AndroidPlatformCall()
        {
        }
        public void Init(string gameObjectName)
        {
            Debug.Log("Android Init");
            try
            {
                this.androidClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                if (this.androidClass == null)
                {
                    Debug.Log("androidClass is null");
                }
                // Reads the static currentActivity field of UnityPlayer; this one object receives
                // every later call.
                this.mainActivity = this.androidClass.GetStatic<AndroidJavaObject>("currentActivity");
                if (this.mainActivity == null)
                {
                    Debug.Log("QQLoginView is null");
                }
                // Passes the game object name as the only argument to the activity's Java init
                // method.
                this.SafeCall("init", gameObjectName);
            }
            catch (System.Exception e)
            {
                Debug.Log("Error in InitQQlogin" + e.Message);
            }
        }

        public void LoginQQ()
        {
            SafeCall("loginQQ");
        }

        public void JoinQQGroup(string groupKey)
        {
            SafeCall("joinQGroup", groupKey);
        }

        public void GetQQuserInfo()
        {
            SafeCall("getQQUserInfo");
        }

        public void LoginWechat() 
        {
            SafeCall("loginWechat");
        }

        public void PayInWechat(string appid, string partnerId, string prepayId, string packageValue, string nonceStr, string timeStamp, string sign) 
        {
            SafeCall("payWechat", appid, partnerId, prepayId, packageValue, nonceStr, timeStamp, sign);
        }

        public void ShootFilm(string guid, string password)
        {
            Debug.Log("Unity=====>ShootFilm");

            SafeCall("startShortFilm", guid, password);
        }

        /// <summary>
        /// The method string must match a method on the activity, and args are passed in the order
        /// given. When Init did not store an activity, nothing is sent and only an error is logged.
        /// </summary>
        private void SafeCall(string method, params object[] args)
        {
            if (mainActivity != null)
            {
                mainActivity.Call(method, args);
            }
            else
            {
                Debug.LogError("mainActivity is null. Check if 'Init' method has been called");
            }
        }
    }
}
