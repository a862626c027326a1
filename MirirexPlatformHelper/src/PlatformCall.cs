/*
 * Declares the requests the game sends to native QQ, WeChat and film features, with Android, iOS
 * and no-op implementations. A separate interface lists the callbacks that return each result as
 * one string.
 */
using UnityEngine;

namespace Mirirex.PlatformHelper
{
    public interface PlatformCall
    {
        void Init(string gameObjectName);

        void LoginQQ();

        void JoinQQGroup(string groupKey);

        void GetQQuserInfo();

        void LoginWechat();

        void PayInWechat(string appid, string partnerId, string prepayId, string packageValue, string nonceStr, string timeStamp, string sign);

        void ShootFilm(string guid, string password);
    }

    //系统回调接口
    public interface PlatformCallBack {
        //登录的OpenId和accessToken
        void onLoginQQ(string openIdAndToken);

        //获取到的QQ用户信息
        void onGetQQUserInfo(string nickAndFigureUrl);

        void onLoginWechat(string wechatCode);

        void onPayWechat(string respond);

        void onShootFilm(string param);
    }
}
