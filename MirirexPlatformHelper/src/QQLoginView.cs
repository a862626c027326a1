using UnityEngine;
using Mirirex.PlatformHelper;

namespace Mirirex.QQLoginView
{
    /// <summary>
    /// Receives the QQ login results that QQLoginViewBehavior forwards from the native side.
    /// </summary>
    public interface QQLoginViewCallBack
    {
        void onGetUserInfo(string nickNameAndFigureUrl);

        void onLoginQQ(string openIdAndToken);
    }
}

namespace Mirirex
{
    /// <summary>
    /// QQ login through the same activity bridge as AndroidPlatformCall; the native side answers by
    /// messages to this object, which are passed on to the callback.
    /// </summary>
    public class QQLoginViewBehavior : MonoBehaviour
    {
        private QQLoginView.QQLoginViewCallBack callBack;
        private AndroidPlatformCall platformCall;

        public void setCallBack(QQLoginView.QQLoginViewCallBack callBack)
        {
            this.callBack = callBack;
        }

        public void Login()
        {
            if (platformCall == null)
            {
                platformCall = new AndroidPlatformCall();
                platformCall.Init(gameObject.name);
            }
            platformCall.LoginQQ();
        }

        public void onLoginQQ(string openIdAndToken)
        {
            callBack.onLoginQQ(openIdAndToken);
        }

        public void onGetQQUserInfo(string nickAndFigureUrl)
        {
            callBack.onGetUserInfo(nickAndFigureUrl);
        }
    }
}
