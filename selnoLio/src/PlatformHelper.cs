/*
 * Bridges the game to native QQ login, WeChat login, WeChat pay and a photo feature through an
 * Android platform call object created in Awake. Requests go out through pCall. Results come back
 * through the on-prefixed callback methods, which split comma-separated strings, fill the shared
 * GameDataPool.s_ud and hand off to the game's HTTP client or game client. PayInWechat keeps the
 * order string so the later pay callback can report it. ShootFilm stops background music, and
 * onShootFilm restarts it.
 */
using Mirirex.PlatformHelper;
using UnityEngine;
using LitJson;
using selnoLio;

public class PlatformHelper : MonoBehaviour, PlatformCallBack
{

    private PlatformCall pCall;

    /// <summary>
    /// Order string of the last PayInWechat call, kept until onPayWechat reports the result; a
    /// second payment started before that callback replaces it.
    /// </summary>
    string orderFormStr = string.Empty;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        Debug.Log("Init in platformHelper");
        // Every other method uses pCall, so Init must run first, which Awake does; the
        // GameObject's name is passed to the platform layer.
        pCall = new AndroidPlatformCall();
        pCall.Init(this.name);
    }

    public void LoginQQ()
    {
        pCall.LoginQQ();
    }

    public void JoinQQGroup(string groupKey)
    {
        pCall.JoinQQGroup(groupKey);
    }

    public void GetQQUserInfo()
    {
        pCall.GetQQuserInfo();
    }

    //微信登录
    public void LoginWechat()
    {
        pCall.LoginWechat();
    }

    //微信充值
    public void PayInWechat(string orderStr, string appid, string partnerId, string prepayId, string packageValue,
                            string nonceStr, string timeStamp, string sign)
    {
        orderFormStr = orderStr;
        pCall.PayInWechat(appid, partnerId, prepayId, packageValue, nonceStr, timeStamp, sign);
    }

    //拍照
    public void ShootFilm(string guid, string password)
    {
        SoundManager.Instance.StopBGSound();
        pCall.ShootFilm(guid, password);
    }

    //QQ获取个人信息回调
    public void onGetQQUserInfo(string nickAndFigureUrl)
    {
        // Expects at least three comma-separated fields: nickname, avatar URL, sex. Fewer parts
        // make the index throw, and a nickname containing a comma shifts every later field.
        string nickName = nickAndFigureUrl.Split(',')[0];
        string figureUrl = nickAndFigureUrl.Split(',')[1];
        string sex = nickAndFigureUrl.Split(',')[2];

        GameDataPool.s_ud.nickname = nickName;
        GameDataPool.s_ud.head = figureUrl;

        // Sex becomes 1 for "男" or "1" and 2 for anything else, for example "0" or an empty
        // string.
        if (sex == "男" || sex == "1")
        {
            GameDataPool.s_ud.sex = 1;
        }
        else
        {
            GameDataPool.s_ud.sex = 2;
        }

        // Registers with the server only when a union id is already held in the shared user data;
        // otherwise the profile is just stored locally.
        if (GameDataPool.s_ud.unionId != string.Empty)
        {
            GameMain.GetHttpClient().QQ_Reg(GameDataPool.s_ud.unionId, GameDataPool.s_ud.nickname, GameDataPool.s_ud.head, GameDataPool.s_ud.sex + "");
        }
    }

    //QQ认证的回调
    public void onLoginQQ(string openIdAndToken)
    {
        // Payload is openId,token; only the token is passed on, to fetch the QQ union id.
        string openId = openIdAndToken.Split(',')[0];
        string token = openIdAndToken.Split(',')[1];
        GameMain.GetHttpClient().GetQQUnionId(token);
    }

    //微信登录回调
    public void onLoginWechat(string wechatCode)
    {
        string APPID = "YOUR_WECHAT_APP_ID";
        string SECRET_WECHAT = "YOUR_WECHAT_APP_SECRET";
        GameMain.GetHttpClient().GetWechatToken(APPID, SECRET_WECHAT, wechatCode);
    }

    //微信支付回调
    public void onPayWechat(string respond)
    {
        Debug.Log("onPayWechat respond is" + respond);
        // respond must be an integer string, or int.Parse throws. Code 0 reports the stored order
        // to the game client, and any other code is treated as a cancel.
        if (int.Parse(respond) == 0)
        {
            GameMain.GetGameClient().OnPayWechat(orderFormStr);
        }
        else
        {
            GameMain.GetGameClient().OnPayWechatCanceled();
        }

    }

    //拍照回调
    public void onShootFilm(string param)
    {
        // Restores the main music that ShootFilm stopped, whatever the result in param.
        SoundManager.Instance.PlayBGSound(BG_TYPE.MAIN);
    }

}
