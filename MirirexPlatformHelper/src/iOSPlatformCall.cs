/*
 * Sends each platform request to a native function linked into the iOS app, most of them after
 * logging the request's name. Init hands the game object name to initSDK. JoinQQGroup works
 * differently: it opens groupKey with Application.OpenURL instead of calling native code, so on
 * this platform groupKey must be a URL the system can open. GetQQuserInfo forwards without
 * logging.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Mirirex.PlatformHelper
{
    public class iOSPlatformCall : PlatformCall
    {
        /// <summary>
        /// "__Internal" resolves the function inside the app's own executable. The C# name is the
        /// entry point, so the native side must export C functions with these exact names.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void initSDK(string gammeObjectName);

        [DllImport("__Internal")]
        private static extern void loginQQ();

        [DllImport("__Internal")]
        private static extern void joinQQGroup(string groupKey);

        [DllImport("__Internal")]
        private static extern void getQQUserInfo();

        [DllImport("__Internal")]
        private static extern void loginWechat();

        /// <summary>
        /// The seven strings are marshalled positionally, so the native function must take them in
        /// this same order.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void payWechat(string appid, string partnerId, string prepayId, string packageValue, string nonceStr, string timeStamp, string sign);

        [DllImport("__Internal")]
        private static extern void shootFilm(string guid, string password);

        public iOSPlatformCall()
        {
        }

        public void Init(string gameObjectName)
        {
            Debug.Log("Init iOS platformcall");
            initSDK(gameObjectName);
        }

        public void LoginQQ()
        {
            Debug.Log("LoginQQ");
            loginQQ();
        }

        public void JoinQQGroup(string groupKey)
        {
            Debug.Log("JoinQQGroup");
            // Opens groupKey as a URL rather than passing it to native code.
            Application.OpenURL(groupKey);
        }

        public void GetQQuserInfo()
        {
            
            getQQUserInfo();
        }

        public void LoginWechat()
        {
            Debug.Log("LoginWechat");
            loginWechat();
        }

        public void PayInWechat(string appid, string partnerId, string prepayId, string packageValue, string nonceStr, string timeStamp, string sign)
        {
            Debug.Log("PayInWechat");
            payWechat(appid, partnerId, prepayId, packageValue, nonceStr, timeStamp, sign);
        }

        public void ShootFilm(string guid, string password)
        {
            Debug.Log("ShootFilm");
            shootFilm(guid, password);
        }
    }
}
