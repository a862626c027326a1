/*
 * Declares the callback delegate shapes and the message keys passed to MsgManager. In the shown
 * calls, MSG_TYPE0 keys go with parameterless handlers and emits, ZSANSWER_RESULT in MSG_TYPE1
 * goes with a bool handler, and ZSANSWER_STOP_2_BALANCE in MSG_TYPE2 is emitted with two values.
 * The remaining enums name role moods, timer callbacks and a hit-point cost kind.
 */
namespace selnoLio
{
using UnityEngine;

/// <summary>
/// Handler shapes for zero to four arguments; the generic overloads share one name and are told
/// apart only by their number of type parameters.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
public delegate void Callback<T, U, V, W>(T arg1, U arg2, V arg3, W arg4);
public delegate void TimerCallback(int timerID, int interval);

/// <summary>
/// Members take implicit values from 0 in declaration order, so inserting one shifts the numeric
/// value of every later member.
/// </summary>
enum MSG_TYPE0
{
    CLICK_JOIN_QQ_GROUP,
    CLICK_ACCOUNT_PASSWORD_LOGIN,
    CLICK_QQ_LOGIN,
    CLICK_WX_LOGIN,
    CLICK_REGISTER,
    SECOND_CLICK_REGISTER,
    SECOND_CLICK_RETURN,
    THIRD_CLICK_RETURN,
    JIANGPINBAO_CLICK_RETURN,
    YOUJIXINXI_CLICK_RETURN,
    LINGQUJIANGPIN_CLICK_RETURN,
    CHOUJIANG_CLICK_RETURN,
    GONGGAO_CLICK_RETURN,
    REGISTER_CLICK_RETURN,
	DLG_SHOW_CLICK_SURE,
    MAIN_SHANGCHUANCAIYI,
    MAIN_LIANXISAI,
    MAIN_ZHENGSHISAI,
    MAIN_MATCH_RULE,
    MAIN_CLICK_GUOXUEDALIBAO,
    MAIN_CLICK_HUODONGGONGGAO,
    MAIN_CLICK_HUODONGCHOUJIANG,
    MAIN_LIANXISAI_LOADED_RETURN,
    ADD_MONEY,
    ADD_HP,
    ADD_UNKNOW,
    ADD_ZIGE,
    GAME_LIST_RETURN,
    ZHIFUJIEGUO_RETURN,
    LXS_RETURN,
    START_LIANXISAI,
    START_ZHENGSHISAI,
    LOADED_QUESTION,
    LOADED_ZSQUESTION,
    SHOWNED_GUIDE,
    TIMERSUP,
    ZSTIMERSUP,
    CBJT_321_TIMEUP,
    ZSCBJT_321_TIMEUP,
    ANSWER_START,
    ZSANSWER_START,
    ANSWER_MONEY_CHANGE,
    ANSWER_FINISH,
    ZSANSWER_FINISH,
    ANSWER_STOP,
    ZSANSWER_STOP,
    USE_PROP1,
    USE_PROP2,
    TISHI_GONGXIWANCHENG_CLICK,
    ZSTISHI_GONGXIWANCHENG_CLICK,
    TISHI_TIMEUP_CLICK,
    ZSTISHI_TIMEUP_CLICK,
    TISHI_JIESUOCHENGGGONG_CLICK,
    TISHI_TILI_CLICK,
    REWARD_RETURN,
    ZSREWARD_RETURN,
    REWARD_ONCE,
    ZHIFUJIESUO_CLOSE,
    TILIGOUMAI_CLOSE,
    GOUMAIQUDAO_CLOSE,
    SHOW_JIANGPINBAO_CLICK,
    QUERY_JIANGPINBAO_DATA_RETURN,
    QUERY_DRAWDEFAULTCONFIG_DATA_RETURN,
    CHOUJIANG_GET_RESULT,
    UPDATE_CHOUJIANGQUAN,
    CHECK_CODE_SUCCESS,
    GET_ZIGE_GOUMAI_INFO_SUCCESS
}
enum MSG_TYPE1
{
    VALUE_1,
    VALUE_2,
    VALUE_3,
    QUERY_GAME,
    QUERY_JIESUO,
    QUERY_ANSWER,
    ANSWER_QUESTION,
    ZSANSWER_QUESTION,
    ANSWER_RESULT,
    ZSANSWER_RESULT,
    TILIGOUMAI_SURE,
    ZIGEGOUMAI_SURE,
    CHOUJIANG_ITEM_CLICK,
    CHOUJIANG_BUTTON_CLICK,
    CHOUJIANG_RESULT,
    TISHI_PROP_CLICK,
    REWARD_ITEM_CLICK,
    REWARD_LINGJIANG_CLICK,
    REWARD_NET_RETURN,
    GET_ZSMATCH_SCORE,
    GET_ZSMATCH_CONFIG
}
enum MSG_TYPE2
{
    ACCOUNT_PASSWORD_LOGIN,
    ANSWER_STOP_2_BALANCE,
    ZSANSWER_STOP_2_BALANCE,
    ON_QUERY_ITEM_ADDRESS,
    GOUMAIQUDAO_SURE,
    ZHIFUJIESUO_SURE
}
enum MSG_TYPE3
{
    CHANGE_RES_NET_RETURN,
    CHANGE_RES_NET_RETURN_CHOUJIANG,
    CLICK_REWARD_,
    TISHI_LINGQUJIANGLI_CLICK
}
/// <summary>
/// MSG_TYPE3 and MSG_TYPE4 both declare TISHI_LINGQUJIANGLI_CLICK, but as members of separate enum
/// types they are distinct, differently typed keys.
/// </summary>
enum MSG_TYPE4
{
    TISHI_LINGQUJIANGLI_CLICK,
    ON_UPLOAD_YOUJIXINXI
};

public enum ROLE_STATE
{
    NORMAL,
    ANGRY,
    ASK,
    HAPPY,
    THKING
};

/// <summary>
/// Both delegates take a float and return nothing, so one method can be bound to either, though the
/// two delegate types are not interchangeable.
/// </summary>
public delegate void Time1sCallback(float value);
public delegate void TimeUpCallback(float value);

/// <summary>
/// NULL here is an ordinary enum member with value 1, not a null reference.
/// </summary>
internal enum COST_HP_TYPE
{
    QUERY_START_GAME,
    NULL,
}

} // namespace selnoLio
