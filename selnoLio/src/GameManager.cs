/*
 * Keeps one GameManager alive across scenes: Awake publishes it as Instance, marks it
 * DontDestroyOnLoad and creates the data, online-game, mission, reward and mail managers. The
 * server's version reply goes to DeserializeUpdateInfo, which either broadcasts that an update is
 * needed or stores the match tag, tuning values, QQ flag and server configs and then broadcasts
 * that version handling finished. Each config handler caches its JSON under persistentDataPath,
 * passes it to the owning manager and broadcasts a Messenger event; the Local variants replay
 * those cached files instead. A coroutine counts vigor recovery down once per second and reports
 * it over the socket, and Update runs actions queued from other threads.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.IO;
using static Packet;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏主循环管理
/// </summary>
public class GameManager : MonoBehaviour
{
    //客户端版本号
    public const string VERSION_INFO = "1.0.6";

    //记录登录时本地匹配tag的本地文件名
    private const string LOCAL_MATCH_TAG_FILE_NAME = "game_tag";

    //界面设计的宽度高度
    public float PhoneScreenHeight;
    public float PhoneScreenWidth;

    /// <summary>
    /// Assigned in Awake, so it is null until a GameManager has awoken.
    /// </summary>
    public static GameManager Instance { get; private set; }

    //开奖相关管理
    public GetRewardManager RewardManager { get; private set; }

    //管理活动配置文件 
    public OnlineGameManager OnlineGame { get; private set; }

    #region 和服务器列表相关的对象
    //存放服务器列表的数据
    public  Dictionary<string, ServerConfig> ServerConfigDictionary = new Dictionary<string, ServerConfig>();
    #endregion
    public MailManager MailManager { get; private set; }
    public DataManager Data;
    public HttpClient Http;             //HTTP管理
    public SocketClient Socket;         //socket管理
    public GameAction Action = GameAction.None;
    public string NextScene { get; set; }   //将进入场景名称
    public Scene CurrentScene;
    public MissionManager MissionManager;

    /// <summary>
    /// Compared with the tag stored in the local game_tag file to decide whether match config must
    /// be downloaded again.
    /// </summary>
    public int OnlineMatchTag { get; set; } // 记录服务器匹配活动表的时间

    #region TimeComponent
    //登录的时间
    public long LoginTime;
    //退出的时间
    public long LogoutTime;
    //进入回到前台的时间
    public long EnterFrontTime;
    #endregion

    #region 和体力恢复相关
    //体力恢复计时器
    private IEnumerator vigorCounter;
    //下一次体力恢复间隔
    public double VigorInterval;
    //记录体力恢复计时器是否正在计时
    public bool IsVigorTimerRunning;
    #endregion

    #region 和更新包相关
    //记录评审期间是否能使用QQ登录
    public bool CanLoginViaQQ { get; set; }
    //记录更新提示内容
    public string UpdateTipString { get; set; }
    //记录更新包的URL
    public string UpdateUrl { get; set; }
    #endregion

    /// <summary>
    /// Any thread may enqueue; Update drains it each frame, so queued actions run on Unity's main
    /// thread.
    /// </summary>
    public static readonly ConcurrentQueue<System.Action> ExecuteOnMainThread = new ConcurrentQueue<System.Action>();

    /// <summary>
    /// Filled from the server's "oreratio" value, and only when no app update is needed.
    /// </summary>
    public int BaseOreratio { get; private set; }

    /// <summary>
    /// Filled from "hpbacktime" under the same condition.
    /// </summary>
    public int VigorResumeTime { get; set; }

    public int MaxAskVigorTimes { get; set; }

    /// <summary>
    /// 当应用程序转入前台和后台执行事件到这里
    /// </summary>
    /// <param name="focus"></param>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Debug.Log("enter front");

            // IsVigorTimerRunning is true only between StartVigorTimer and StopVigorTimer, so the
            // time request is made only while a countdown is active.
            if (Instance.IsVigorTimerRunning)
            {
                Debug.Log("GetEnterFrontTime()");
                Instance.Http.GetEnterFrontTime();
            }

        }
        else
        {
            Debug.Log("enter background");
        }
    }

    void Awake()
    {
        CurrentScene = SceneManager.GetActiveScene();
        // One enumerator is kept so that StopCoroutine can be given the same object StartCoroutine
        // received; a later start resumes this loop after its last yield rather than creating a
        // new one.
        vigorCounter = timerRoutine();

        //执行单例初始化函数，保证GameManager在所有Scene都能使用
        Debug.Log("GameManager Awake");
        // Instance must be set before init, because init writes the screen size through Instance.
        Instance = this;
        DontDestroyOnLoad(gameObject);
        init();
    }
    //开始体力恢复计时器的方法
    public void StartVigorTimer(double time)
    {

        IsVigorTimerRunning = true;
        // Treated as seconds: the routine subtracts 1 after each one-second wait.
        VigorInterval = time;

        //start the vigor counter
        StartCoroutine(vigorCounter);
    }

    //停止体力恢复计时器的方法
    public void StopVigorTimer()
    {

        //停止计时器协程
        IsVigorTimerRunning = false;
        StopCoroutine(vigorCounter);
  
    }

    //体力倒计时计时器
    IEnumerator timerRoutine()
    {
        while (true)
        {
            // Example: starting at 3, passes broadcast 2, 1 and 0, and the pass that reaches 0
            // sends the packet.
            yield return new WaitForSeconds(1.0f);
            VigorInterval -= 1.0f;
            // The interval is broadcast only while the active scene is named "MainScene"; the
            // countdown itself runs in any scene.
            if (SceneManager.GetActiveScene().name == "MainScene")
            {
                Messenger.Broadcast<double>("UpdateVigorInterval", VigorInterval);

            }
            // A value that starts at zero or below fires on the first pass, after one second.
            if (VigorInterval <= 0)
            {
                PacketSyncPlayer vigor = new PacketSyncPlayer();
                vigor.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR, 1);
                // Sends a sync packet setting the ATTR_VIGOR attribute to 1 through the socket
                // client.
                Instance.Socket.SendUserAttr(vigor);
                //执行加1的操作

                //停止计时器协程
                
                StopVigorTimer();
                // StopVigorTimer stops this same coroutine; this yield is where the stop takes
                // effect, and where the loop resumes if the timer is started again.
                yield return null;

            }

        }
    }
    
    public void Update()
    {
        System.Action action;
        // Keeps dequeuing until the queue is empty, so actions enqueued while others run are also
        // handled this frame.
        while (ExecuteOnMainThread.TryDequeue(out action))
        {
            action.Invoke();
        }
    }

    void OnApplicationQuit()
    {        
        Socket.Closed();
    }

    /// <summary>
    /// 初始化相关数据和管理
    /// </summary>
    void init()
    {
        // Overwrites any inspector values with the device's current pixel size.
        Instance.PhoneScreenHeight = Screen.height;
        Instance.PhoneScreenWidth = Screen.width;

        Data = new DataManager();        
        OnlineGame = new OnlineGameManager();
        MissionManager = new MissionManager();
        RewardManager = new GetRewardManager();
        MailManager = new MailManager();
    }

    /// <summary>
    /// 根据版本字符串判断是否需要更新
    /// </summary>
    /// <param name="onlineVersionStr">在线版本字符串</param>
    /// <returns>true:需要更新 false:不需要更新</returns>
    public bool IsNeedUpdate(string onlineVersionStr)
    {
        // Compares major, minor and patch as integers, and the first part that differs decides;
        // e.g. local 1.0.6 against online 1.0.10 gives 10 > 6, so true, where a string compare
        // would give false. Fewer than three parts throws IndexOutOfRangeException, and a
        // non-numeric part makes int.Parse throw FormatException.
        string[] localNumArr = VERSION_INFO.Split('.');
        string[] onlineNumArr = onlineVersionStr.Split('.');

        int local_num1 = int.Parse(localNumArr[0]);
        int local_num2 = int.Parse(localNumArr[1]);
        int local_num3 = int.Parse(localNumArr[2]);
        Debug.Log("localVersion:" + local_num1 + " . " + local_num2 + " . " + local_num3);

        int online_num1 = int.Parse(onlineNumArr[0]);
        int online_num2 = int.Parse(onlineNumArr[1]);
        int online_num3 = int.Parse(onlineNumArr[2]);
        Debug.Log("onlineVersion:" + online_num1 + " . " + online_num2 + " . " + online_num3);

        // Online 2.0.0 against 1.0.6 returns here; a lower major such as 0.9.9 skips both
        // branches.
        if (online_num1 > local_num1)
        {
            return true;
        }
        else if (online_num1 == local_num1)
        {
            if (online_num2 > local_num2)
            {
                return true;
            }
            else if (online_num2 == local_num2)
            {
                if (online_num3 > local_num3)
                {
                    return true;
                }
            }
        }


        // Reached when online equals or is older than local, e.g. 1.0.6 or 1.0.5.
        return false;
    }

    /// <summary>
    /// 处理版本更新数据
    /// </summary>
    public void DeserializeUpdateInfo(JsonData data)
    {
        // The version, message, url and QQ flag are all read from the "melmelin" entry under
        // "update".
        JsonData androidData = data["update"]["melmelin"];
        string serverVersionStr = (string)androidData["version"];

        if (IsNeedUpdate(serverVersionStr))
        {
            //通知有新版本需要更新
            Debug.Log("Need Update !");

            // In this branch only the tip and URL are stored; the match tag, tuning values and
            // server configs keep whatever they held before.
            this.UpdateTipString = (string)androidData["message"];
            this.UpdateUrl = (string)androidData["url"];

            Messenger.Broadcast("OnNeedUpdateApp");

        }
        else
        {
            //不需要更新,继续更新之后的流程, 版本信息在更新之前打印了
            this.OnlineMatchTag = (int)data["competivity_tag"];
            // These values, along with the match tag just read, are set only when no update is
            // needed.
            this.BaseOreratio = (int)data["oreratio"];
            this.VigorResumeTime = (int)data["hpbacktime"];
            Debug.Log("VigorResumeTime = " + VigorResumeTime);
            // If the key is absent, CanLoginViaQQ keeps its previous value (false by default); any
            // nonzero number enables it.
            if (androidData.Keys.Contains("canLoginViaQQ"))
            {
                //通过代码来控制评审时期的QQ登录功能
                if ((int)androidData["canLoginViaQQ"] == 0)
                {
                    this.CanLoginViaQQ = false;
                }
                else
                {
                    this.CanLoginViaQQ = true;
                }
            }


            // Server configs are stored before OnFinishGetAppVersion is broadcast, so listeners
            // can already call GetCurServerConfig.
            DeserializeServerConfig(data["config"]);

            Messenger.Broadcast("OnFinishGetAppVersion");
        }
        
    }

    #region  集中处理配置数据，读写工具

    /// <summary>
    /// 获取到当前Server的配置信息
    /// </summary>
    /// <returns>cur server config</returns>
    public ServerConfig GetCurServerConfig()
    {
        ServerConfig curConfig = null;

        // Keyed by the HTTP client's HttpServerType; returns null when the dictionary has no entry
        // for it.
        ServerConfigDictionary.TryGetValue(Instance.Http.HttpServerType, out curConfig);

        return curConfig;
    }

    /// <summary>
    /// 解析来自服务器的服务器配置信息
    /// </summary>
    /// <param name="data"></param>
    public void DeserializeServerConfig(JsonData data)
    {
        Debug.Log("DeserializeServerConfig");

        foreach (string key in data.Keys)
        {
            Debug.Log("key is " + key);

            // The indexer replaces an entry with the same key, and keys missing from the new data
            // stay in the dictionary.
            ServerConfigDictionary[key] = new ServerConfig(data[key]);

        }

    }

    /// <summary>
    /// Returns true when the tag file reads as empty or the server tag is newer; e.g. online 5
    /// against stored 4 gives true, equal tags give false. OnlineMatchTag has to be set by
    /// DeserializeUpdateInfo first.
    /// </summary>
    public bool IsNeedDownLoadActivityConfig()
    {
        //获取匹配标志位(当匹配活动发生变化时)
        string tagPath = Application.persistentDataPath + "/" + LOCAL_MATCH_TAG_FILE_NAME;
        Debug.Log("Match Tag Path is " + tagPath);
        string json = DataManager.ReadFile(tagPath);

        //用来判断文件是否存在
        if (json == String.Empty)
        {
            return true;
        }
        else
        {
            JsonData configData = JsonMapper.ToObject(json);
            int localTag = (int)configData["competivity_tag"];
            
            if (this.OnlineMatchTag > localTag)
            {
                //download new config
                return true;
            }
            else
            {
                //Deserialize the local config
                return false;
            }
        }
    }

    /// <summary>
    /// 更新匹配文件到本地
    /// </summary>
    public void UpdateLocalMatchTag()
    {
        string filepath = Application.persistentDataPath + "/" + LOCAL_MATCH_TAG_FILE_NAME;

        JsonData data = new JsonData();
        data["competivity_tag"] = this.OnlineMatchTag;
        // Writes {"competivity_tag": OnlineMatchTag}, the shape IsNeedDownLoadActivityConfig reads
        // back.
        Data.WriteFile(filepath, data.ToJson());
    }

    /// <summary>
    /// Replays the file that DeserializeMatchConfig cached, so that method must have run in an
    /// earlier session or earlier in this one.
    /// </summary>
    public void DeserializeLocalMatchConfig()
    {
        string filepath = Application.persistentDataPath + "/nmatch_dataConfigForAD.json";
        JsonData configData = JsonMapper.ToObject(DataManager.ReadFile(filepath));
        OnlineGame.DeserializeMatchConfig(configData);
        Messenger.Broadcast("OnFinishGetMatchConfig");
    }

    /// <summary>
    /// 解析活动json
    /// </summary>
    public void DeserializeMatchConfig(JsonData data)
    {
        string filepath = Application.persistentDataPath + "/nmatch_dataConfigForAD.json";
        // Caches the raw JSON at the path DeserializeLocalMatchConfig reads, then parses it and
        // broadcasts the same event the local path does.
        Data.WriteFile(filepath, data.ToJson());
        OnlineGame.DeserializeMatchConfig(data);
        Messenger.Broadcast("OnFinishGetMatchConfig");
    }

    public void DeserializeLocalActivityConfig()
    {
        // Reads the cache written by DeserializeActivityConfig.
        string filepath = Application.persistentDataPath + "/nactivityForAD.json";
        JsonData configData = JsonMapper.ToObject(DataManager.ReadFile(filepath));
        OnlineGame.DeserializeActivityConfig(configData);
        Messenger.Broadcast("OnFinishGetActivityConfig");
    }

    /// <summary>
    /// 解析活动json
    /// </summary>
    public void DeserializeActivityConfig(JsonData data)
    {
        string filepath = Application.persistentDataPath + "/nactivityForAD.json";

        // Caches the activity JSON for DeserializeLocalActivityConfig before parsing it.
        Data.WriteFile(filepath, data.ToJson());
        OnlineGame.DeserializeActivityConfig(data);
        Messenger.Broadcast("OnFinishGetActivityConfig");
    }

    //添加获取出航活动的方法
    public void DeserializeLocalSailConfig()
    {
        // Reads the cache written by DeserializeSailConfig.
        string filepath = Application.persistentDataPath + "/ChuHangMatch.json";
        JsonData configData = JsonMapper.ToObject(DataManager.ReadFile(filepath));
        OnlineGame.DeserializeSailConfig(configData);
        Messenger.Broadcast("OnFinishGetSailConfig");
    }

    public void DeserializeSailConfig(JsonData data)
    {
        string filepath = Application.persistentDataPath + "/ChuHangMatch.json";

        // Caches the sail JSON for DeserializeLocalSailConfig before parsing it.
        Data.WriteFile(filepath, data.ToJson());
        OnlineGame.DeserializeSailConfig(data);
        Messenger.Broadcast("OnFinishGetSailConfig");
    }

    //添加获取每日签到任务的方法
    public void DeserializeMissionConfig(JsonData data)
    {
        Debug.Log("DeserializeMissionConfig in GameManager");
        string filepath = Application.persistentDataPath + "/missionForAD.json";

        // Writes missionForAD.json, then hands the data to MissionManager and broadcasts
        // OnFinishGetMissionConfig.
        Data.WriteFile(filepath, data.ToJson());
        MissionManager.DeserializeMissionConfig(data);
        Messenger.Broadcast("OnFinishGetMissionConfig");
    }

    #endregion

    #region 和签到、邮箱时间相关
    //获取当前时间是当年第几天
    public int GetDayOfYear()
    {
        // Uses the device's local time, so the result runs from 1 to 366.
        int dayOfYear = System.DateTime.Now.DayOfYear;
        return dayOfYear;
    }

    //获取当前时间是当天的第几分钟
    public int GetMinuteOfDay()
    {
        // Truncates to whole minutes in local time, from 0 to 1439; e.g. 13:30:59 gives 810.
        int minuteOfDay = (int)System.DateTime.Now.TimeOfDay.TotalMinutes;
        return minuteOfDay;
    }
    #endregion
}
