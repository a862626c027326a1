// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject) and for the phone behind
// it: UnityPlayer.currentActivity answers the calls the project makes the way the phone's native code
// would, by messages to the object named in init. Sign-in uses the identity in Engine.SignInId;
// payment answers "user cancelled" unless a test sets PayAnswer itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The phone's WeChat Pay answer: -2 is the user-cancelled code. Only a test sets it.</summary>
        public static string PayAnswer = "-2";
        /// <summary>Simulated seconds until a short film's recording ends.</summary>
        public static float FilmSeconds = 3;
        public static readonly List<string> Calls = new List<string>();
        static string target;

        internal static void Reset() { PayAnswer = "-2"; target = null; lock (Calls) Calls.Clear(); }

        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("currentActivity");
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            lock (Calls) Calls.Add(methodName + "(" + string.Join(",", args) + ")");
            Debug.Log("[Phone] " + methodName + "(" + string.Join(",", args) + ")");
            string id = Engine.SignInId;
            switch (methodName)
            {
                case "init": target = (string)args[0]; break;
                case "loginQQ":
                    Send("onLoginQQ", "openid-" + id + ",qqtoken-" + id);
                    Send("onGetQQUserInfo", id + ",http://qzapp.qlogo.cn/qzapp/" + id + ".png,男");
                    break;
                case "getQQUserInfo": Send("onGetQQUserInfo", id + ",http://qzapp.qlogo.cn/qzapp/" + id + ".png,男"); break;
                case "loginWechat": Send("onLoginWechat", "wxcode-" + id); break;
                case "payWechat": Send("onPayWechat", PayAnswer); break;
                case "startShortFilm":
                    float end = Time.time + FilmSeconds;
                    Engine.EveryFrame(() => { if (Time.time < end) return true; Send("onShootFilm", "0"); return false; });
                    break;
            }
        }

        static void Send(string method, string arg)
        {
            if (target != null) Engine.SendMessage(target, method, arg);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
