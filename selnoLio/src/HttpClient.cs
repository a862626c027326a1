/*
 * Wraps the game's HTTP traffic in one Unity component. Each public request method builds a WWW
 * request, which is a GET when only a URL is given and a POST when a WWWForm is attached, then
 * starts a coroutine that yields until the transfer ends. On success the coroutine parses the body
 * with LitJson and passes the result to a GameManager subsystem or sends it out as a Messenger
 * broadcast. Static configs come from a fixed host and account calls go to fixed account
 * endpoints. Game-server, statistics and match-record addresses start as defaults or empty, and
 * onLogin replaces them from the login response, so match-record calls only work after a
 * successful login. Transport errors are mostly broadcast as "WWWError", and server-side failures
 * show up as a nonzero "status" field, except for login, which uses "ret".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.IO;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// Derives from MonoBehaviour so it can run requests with StartCoroutine. Its coroutines stop if
/// the GameObject is deactivated or destroyed, and a response still in flight is then never
/// handled.
/// </summary>
public class HttpClient : MonoBehaviour {

	public string Url { get; set; }
	public int Port { get; set; }

	public string UrlPortStr { get; set; }
	/// <summary>
	/// Raw body of the most recently completed response. Every success branch overwrites it, so
	/// when requests overlap it holds whichever finished last, not necessarily the caller's own.
	/// </summary>
	public string Result { get; set; }

	/// <summary>
	/// Config file names that the matching Get...Config methods join to STATIC_URL. The adventure
	/// loader uses an inline name instead.
	/// </summary>
	public const string VERSION_FILE_NAME = "nupdateVersionForAD.json";
	public const string ACTIVITY_FILE_NAME = "nactivityForAD.json";
	public const string MATCH_FILE_NAME = "nmatch_dataConfigForAD.json";
	public const string SAIL_FILE_NAME = "ChuHangMatch.json";
	public const string MISSION_FILE_NAME = "missionForAD.json";
	/// <summary>
	/// Base for static config downloads. File names are appended with no separator, so this value
	/// must keep its trailing slash.
	/// </summary>
	private const string STATIC_URL = "http://www.quizgame.example/";
	/// <summary>
	/// Game-server base used until onLogin replaces HttpGameServerAddress. Paths appended to it
	/// start with a slash, so the base carries none.
	/// </summary>
	private const string DEFAULT_GAME_SEVER_URL = "http://203.0.113.10:4013";
	private const string DEFAULT_STATISTIC_URL = "http://203.0.113.10:4016";
	private const string SERVER_LIST_URL = "http://www.quizgame.example/serverlist.json";
	/// <summary>
	/// The account-service endpoints below are constants. They receive POST forms directly and,
	/// unlike the game-server addresses, never change at runtime.
	/// </summary>
	private const string REGISTER_URL = "http://account.quizgame.example/signup";
	private const string AUTH_LOGIN_URL = "http://account.quizgame.example/login";
	private const string MODIFY_USER_INFO_URL = "http://account.quizgame.example/modify";
	private const string GET_DISTRICT_RUL = "http://account.quizgame.example/districts";
	private const string GET_SCHOOL_URL = "http://account.quizgame.example/schools";
	private const string SEARCH_SCHOOL_URL = "http://account.quizgame.example/search/schools";
	private const string SEARCH_LOCATION_NAME_BY_ID = "http://account.quizgame.example/school/district";

	/// <summary>
	/// Sent as "orgid" on register and as "server" on mission, activity and offline-award calls.
	/// onLogin overwrites it from the response's "type" field.
	/// </summary>
	public string HttpServerType = "2";
	/// <summary>
	/// Replaced by the "statistics" field of a successful login response.
	/// </summary>
	public string HttpStatisticAddress = DEFAULT_STATISTIC_URL;
	public string HttpItemAddress = string.Empty;
	/// <summary>
	/// Base for guild, rank, item, vigor-mail and random-user requests. A successful login replaces
	/// it with the response's "http" field.
	/// </summary>
	public string HttpGameServerAddress = DEFAULT_GAME_SEVER_URL;
	/// <summary>
	/// Empty until onLogin copies the "prize" field into it. Mission, activity and entry-code calls
	/// append a path to it, so before login their URL is only that path.
	/// </summary>
	public string HttpMatchRecordAddress = string.Empty;
	public string HttpEntryMatchAddress = string.Empty;

	/// <summary>
	/// Unity calls this once when the component is created. It only seeds Url, Port and UrlPortStr;
	/// the Http... address fields keep their initialisers.
	/// </summary>
	void Awake ()
	{
		Debug.Log("HttpClient Awake");
		UrlPortStr = "http://203.0.113.20:4016/";
		Url = "203.0.113.20";
		Port = 4016;
	}

	/// <summary>
	/// Requests the server's current time; the coroutine stores it as EnterFrontTime and then
	/// credits any vigor regenerated since the last stored update.
	/// </summary>
	public void GetEnterFrontTime(){
		string url = GameManager.Instance.Http.HttpGameServerAddress+ "/gettime";
		WWW www = new WWW(url);
		StartCoroutine(onGetEnterFrontTime(www));
	}

	/// <summary>
	/// Turns the time since LastUpdateVigorTime into whole recovery intervals (div) and the
	/// leftover part of the current interval (mod). VigorResumeTime must be nonzero, because long
	/// division by zero throws. For example, a resume time of 300 and a gap of 1000 give div 3 and
	/// mod 100: three points are due and 200 units remain until the next one.
	/// </summary>
	private void enterFrontTime()
	{
		Debug.Log ("enterFrontTime");
		long gap = GameManager.Instance.EnterFrontTime - (long)GameManager.Instance.Data.UserData.LastUpdateVigorTime;
		long div = gap / GameManager.Instance.VigorResumeTime;
		long mod = gap % GameManager.Instance.VigorResumeTime;
		Debug.Log ("div = " + div + " mod = " + mod);
		int nowVigor = GameManager.Instance.Data.UserData.Vigor;
		// At or above the cap nothing is sent and no timer update is broadcast.
		if (nowVigor < Def.MAX_VIGOR) 
		{
			// Cap branch. With a cap of 10, vigor 8 and div 3, 8 + 3 = 11 reaches the cap, so the
			// regen timer is stopped and only 10 − 8 = 2 is sent rather than div, keeping the
			// credit from passing the cap.
			if (nowVigor + div >= Def.MAX_VIGOR)
			{
				Debug.Log ("enterFrontTime >");
				GameManager.Instance.StopVigorTimer ();
				if (Def.MAX_VIGOR - nowVigor > 0)
				{
					Packet.PacketSyncPlayer packet = new Packet.PacketSyncPlayer ();
					packet.SetAttr ((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR, Def.MAX_VIGOR - nowVigor);
					GameManager.Instance.Socket.SendUserAttr (packet);
				}
			}
			else 
			{
				Debug.Log ("enterFrontTime <");
				// Below the cap, only whole intervals are credited; a zero div sends no packet.
				// Here div is smaller than MAX_VIGOR minus vigor, so the int cast cannot overflow.
				if (div > 0) {
					Packet.PacketSyncPlayer packet = new Packet.PacketSyncPlayer ();
					packet.SetAttr ((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR, (int)div);
					GameManager.Instance.Socket.SendUserAttr (packet);
				}
				// Only MainScene receives the countdown. In the example above it gets 300 − 100 =
				// 200, the time left in the interval already partly elapsed.
				if (SceneManager.GetActiveScene ().name == "MainScene") 
				{
					Debug.Log ("left = " + (GameManager.Instance.VigorResumeTime - mod));
					Messenger.Broadcast<long>("UpdateVigorTimer", GameManager.Instance.VigorResumeTime - mod);
				}
			}
		}
	}

	/// <summary>
	/// Waits for the time request. EnterFrontTime must be set before enterFrontTime runs, because
	/// that method reads it. On a transport error the failure is only logged and no vigor is
	/// credited.
	/// </summary>
	private IEnumerator onGetEnterFrontTime(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			// The "unix_time" field must hold a JSON integer for this LitJson cast to succeed.
			int serverTime = (int)data ["unix_time"];
			GameManager.Instance.EnterFrontTime = serverTime;
			enterFrontTime ();
		} else 
		{
			Debug.Log ("WWW ERROR: " + www.error);
		}
	}

	/// <summary>
	/// Hits the same time endpoint as GetEnterFrontTime, but stores the result as
	/// LastUpdateVigorTime, the baseline that enterFrontTime subtracts from.
	/// </summary>
	public void GetLastUpdateVigorTime(){
		string url = GameManager.Instance.Http.HttpGameServerAddress+ "/gettime";
		WWW www = new WWW(url);
		StartCoroutine(onGetLastUpdateVigorTime(www));
	}

	private IEnumerator onGetLastUpdateVigorTime(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int serverTime = (int)data ["unix_time"];
			GameManager.Instance.Data.UserData.LastUpdateVigorTime = serverTime;
			// SaveUserData is called right after the assignment, so the new baseline is included
			// in whatever it writes.
			GameManager.Instance.Data.UserData.SaveUserData();
		} else 
		{
			Debug.Log ("WWW ERROR: " + www.error);
		}
	}

	/// <summary>
	/// Downloads the version file and hands the parsed object to GameManager.DeserializeUpdateInfo.
	/// </summary>
	public void GetVersionInfo() {
		string url = STATIC_URL+VERSION_FILE_NAME;
		Debug.Log ("HttpClient GetVersionInfo url is " + url);
		WWW www = new WWW(url);		
		StartCoroutine(onGetVersionInfo(www));
	}

	private IEnumerator onGetVersionInfo(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			GameManager.Instance.DeserializeUpdateInfo (data);
		} else 
		{
			Debug.Log ("WWW ERROR: " + www.error);
			// Failure is signalled by a dedicated event with no payload, not by "WWWError", so
			// listeners must subscribe to this exact name.
			Messenger.Broadcast ("GetVersionInfoError");
		}
	}

	/// <summary>
	/// Downloads the activity config; on success GameManager.DeserializeActivityConfig receives the
	/// parsed object, and on failure "GetActivityConfigError" is broadcast.
	/// </summary>
	public void GetActivityConfig() {
		string url = STATIC_URL+ACTIVITY_FILE_NAME;
		WWW www = new WWW(url);
		StartCoroutine(onGetActivityConfig(www));
	}

	private IEnumerator onGetActivityConfig(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			GameManager.Instance.DeserializeActivityConfig (data);
		} else 
		{
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast ("GetActivityConfigError");
		}
	}

	/// <summary>
	/// Downloads the sail config through STATIC_URL; success goes to DeserializeSailConfig and
	/// failure to "GetSailConfigError".
	/// </summary>
	public void GetSailConfig() {
		string url = STATIC_URL + SAIL_FILE_NAME;
		WWW www = new WWW(url);
		StartCoroutine(onGetSailConfig(www));
	}

	private IEnumerator onGetSailConfig(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			GameManager.Instance.DeserializeSailConfig (data);
		} else 
		{
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast ("GetSailConfigError");
		}
	}

	/// <summary>
	/// Downloads the match config; success goes to DeserializeMatchConfig and failure to
	/// "GetMatchConfigError".
	/// </summary>
	public void GetMatchConfig() {
		string url = STATIC_URL+MATCH_FILE_NAME;
		Debug.Log("url:"+url);
		WWW www = new WWW(url);
		StartCoroutine(onGetMatchConfig(www));
	}

	private IEnumerator onGetMatchConfig(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			GameManager.Instance.DeserializeMatchConfig (data);
		} else 
		{
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast ("GetMatchConfigError");
		}
	}

	/// <summary>
	/// Downloads the mission config; success goes to DeserializeMissionConfig and failure to
	/// "GetMissionConfigError".
	/// </summary>
	public void GetMissionConfig() {
		string url = STATIC_URL+MISSION_FILE_NAME;
		Debug.Log("GetMissionConfig url:"+url);
		WWW www = new WWW(url);
		StartCoroutine(onGetMissionConfig(www));
	}

	private IEnumerator onGetMissionConfig(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			// The log lines before and after ToObject show in the log whether parsing of the
			// mission file finished.
			Debug.Log ("Start ToObjcet:");
			JsonData data = JsonMapper.ToObject (Result);
			Debug.Log ("Finish ToObjcet:");
			GameManager.Instance.DeserializeMissionConfig(data);
		} else 
		{
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast ("GetMissionConfigError");
		}
	}

	/// <summary>
	/// Asks the game server for recommended guilds; the count of 10 is fixed in the query string.
	/// </summary>
	public void GetGuilds(){
		Debug.Log ("GetGuilds");
		string url = HttpGameServerAddress + "/guild/recommend?number=10";
		WWW www = new WWW(url);
		StartCoroutine(onGetGuilds(www));
	}

	private IEnumerator onGetGuilds(WWW www)
	{
		yield return www;
		if (www.error == null) {
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			// A nonzero status is only logged, so "GetGuilds" listeners receive no reply in that
			// case.
			int status = (int)data["status"];
			if (status != 0) {
				Debug.Log ("获取学团列表失败");
			} else {
				// Only the "rank" subtree is passed on, not the whole response.
				Messenger.Broadcast<JsonData>("GetGuilds",data["rank"]);
			}
		}else{
			Debug.Log("WWW ERROR: " + www.error);
			Messenger.Broadcast<string>("WWWError", www.error);
		}

	}

	/// <summary>
	/// Posts the search text as the "search" form field. The dictionary-then-form pattern used
	/// throughout needs unique keys, because Dictionary.Add throws on a duplicate.
	/// </summary>
	public void SearchGuild(string str){
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add ("search", str);
		WWWForm form = new WWWForm();
		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}

		string url = HttpGameServerAddress + "/guild/search";
		Debug.Log ("url = " + url);
		WWW www = new WWW(url, form);
		StartCoroutine(onSearchGuild(www));
	}

	private IEnumerator onSearchGuild(WWW www)
	{
		yield return www;
		if (www.error == null) {
			Result = www.text;
			Debug.Log ("result = " + Result);
			JsonData data = JsonMapper.ToObject (Result);
			int status = (int)data["status"];
			if (status != 0) {
				Debug.Log ("搜索学团列表失败");
			} else {
				// Success is reported with the "rank" subtree, the same shape GetGuilds delivers.
				Messenger.Broadcast<JsonData>("SearchGuild",data["rank"]);
			}
		}else{
			Debug.Log("WWW ERROR: " + www.error);
			Messenger.Broadcast<string>("WWWError", "onSearchGuild：" +www.error);
		}

	}

	/// <summary>
	/// The caller supplies the full URL, which need not be on any of this class's hosts.
	/// </summary>
	public void GetQuestions(string url)
	{
		Debug.Log("url in getquestions is: " + url);
		WWW www = new WWW(url);
		StartCoroutine(onGetQuestions(www));
	}


	private IEnumerator onGetQuestions(WWW www)
	{
		yield return www;
		if (www.error == null) {
			Result = www.text;
			// The body is not parsed here; listeners receive the raw text and must parse it
			// themselves.
			Messenger.Broadcast<string>("GetQuestions",Result);
		}else{
			Debug.Log("WWW ERROR: " + www.error);
			Messenger.Broadcast<string>("WWWError", "onGetQuestions" +www.error);

		}

	}



	/// <summary>
	/// Posts the stored username and password, the current HttpServerType as "orgid", and a fixed
	/// "orgname".
	/// </summary>
	public void Register(){
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add ("guid" ,GameManager.Instance.Data.UserData.UserName);
		dict.Add ("password" ,GameManager.Instance.Data.UserData.PassWord);
		dict.Add ("orgid", HttpServerType);
		dict.Add ("orgname", "melmelin");
		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		WWW www = new WWW(REGISTER_URL, form);
		Debug.Log ("Register url:" + www.url);
		StartCoroutine(onRegister(www));
	}


	private IEnumerator onRegister(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{
				Debug.Log("注册失败");
				// The server's "message" value is converted with ToString before broadcasting, so
				// any JSON type is accepted.
				Messenger.Broadcast<string>("RegisterFailed",data["message"].ToString());
			}else{
					// A successful registration immediately logs in with the same stored
					// credentials, so the register flow ends with the same "LoginHttp" broadcast
					// as a direct Login.
					Login();
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onRegister: " +www.error);
		}		
	}

	/// <summary>
	/// Posts the stored username and password to the login endpoint; onLogin then configures this
	/// client from the response.
	/// </summary>
	public void Login(){
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add ("guid" ,GameManager.Instance.Data.UserData.UserName);
		dict.Add ("password" ,GameManager.Instance.Data.UserData.PassWord);

		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		WWW www = new WWW(AUTH_LOGIN_URL, form);
		StartCoroutine(onLogin(www));
	}

	/// <summary>
	/// Login uses "ret", not "status". A value of 0 broadcasts failure, and 1 copies the response
	/// into local state before broadcasting. Any other value leaves state unchanged and broadcasts
	/// nothing.
	/// </summary>
	private IEnumerator onLogin(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["ret"];
			if(ret == 0)
			{
				Debug.Log("登录失败");
				Messenger.Broadcast<int>("LoginHttp",ret);
			}else if(ret == 1){

				// Each field replaces local state only when non-null. All server, socket and
				// profile values are set before "LoginHttp" fires, so listeners already see the
				// new state.
				if(data["statistics"]!= null)
				{
					HttpStatisticAddress = (string)data["statistics"];
				}

				if (data["type"] != null) {

					HttpServerType = (string)data["type"];
				}

				if (data ["http"] != null) {

					HttpGameServerAddress = (string)data["http"];
					Debug.Log ("HttpGameServerAddress = " + HttpGameServerAddress);
				}
                if (data["ip"] != null) {
					
                    GameManager.Instance.Socket.IP = (string)data["ip"];
				}
                if (data["port"] != null) {
					
					GameManager.Instance.Socket.Port = (int)data["port"];
				}
                if (data["role"] != null) {

					GameManager.Instance.Data.UserData.Role = (int)data ["role"];
				}
                if (data["nickname"] != null) {

					GameManager.Instance.Data.UserData.NickName = (string)data ["nickname"];
				}
				if (data["head"] != null) {
					GameManager.Instance.Data.UserData.HeadURL = (string)data ["head"];
				}
				// From here on each key is checked with Keys.Contains before indexing, so a
				// response without these fields leaves the stored values as they were.
				if (data.Keys.Contains ("prize")&&data["prize"] != null) {

					// Fills HttpMatchRecordAddress, which every mission, activity and entry-code
					// request builds its URL from.
					HttpMatchRecordAddress = (string)data ["prize"];
				}

				if (data.Keys.Contains ("provinceId")&&data["provinceId"] != null) {

						GameManager.Instance.Data.UserData.ProvinceId = (int)data ["provinceId"];
				}
				if (data.Keys.Contains ("provinceName")&&data["provinceName"] != null) {

						GameManager.Instance.Data.UserData.ProvinceName = (string)data ["provinceName"];
				}
				if (data.Keys.Contains ("cityId")&&data["cityId"] != null) {

						GameManager.Instance.Data.UserData.CityId = (int)data ["cityId"];
				}
				if (data.Keys.Contains ("cityName")&&data["cityName"] != null) {

						GameManager.Instance.Data.UserData.CityName = (string)data ["cityName"];
				}
				if (data.Keys.Contains ("districtId")&&data["districtId"] != null) {

						GameManager.Instance.Data.UserData.DistrictId = (int)data ["districtId"];
				}
				if (data.Keys.Contains ("districtName")&&data["districtName"] != null) {

						GameManager.Instance.Data.UserData.DistrictName = (string)data ["districtName"];
				}

				if (data.Keys.Contains ("schoolId")&&data["schoolId"] != null) {

					// Unlike the other ids, schoolId is cast to string, so the server must send it
					// as a JSON string.
					GameManager.Instance.Data.UserData.SchoolId = (string)data ["schoolId"];
				}
				if (data.Keys.Contains ("schoolName")&&data["schoolName"] != null) {

						GameManager.Instance.Data.UserData.SchoolName = (string)data ["schoolName"];
				}

				if (data.Keys.Contains ("grade")&& data["grade"] != null) {

						// Decodes the two-digit value written by ModifyUserInfo. For example, 32 /
						// 10 gives grade 3 and 32 % 10 gives term 2.
						GameManager.Instance.Data.UserData.UserGrade = (Grade)((int)data ["grade"] / 10);
						GameManager.Instance.Data.UserData.UserTerm = (Term)((int)data ["grade"] % 10);
				}

				Messenger.Broadcast<int>("LoginHttp",ret);
			}
		}
		else{
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast<string>("WWWError", "onLogin: "  +www.error);
		}
	}
		
	/// <summary>
	/// Posts the whole stored profile, including the credentials, not only the fields that changed.
	/// "head" is left out of the form when HeadURL is null.
	/// </summary>
	public void ModifyUserInfo(){
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add ("guid" ,GameManager.Instance.Data.UserData.UserName);
		dict.Add ("password" ,GameManager.Instance.Data.UserData.PassWord);
		dict.Add ("nickname", GameManager.Instance.Data.UserData.NickName);
		if (GameManager.Instance.Data.UserData.HeadURL != null) {
			dict.Add ("head", GameManager.Instance.Data.UserData.HeadURL);
		} else {
			Debug.Log ("Head is null");
		}

	
		dict.Add ("realName", GameManager.Instance.Data.UserData.RealName);
		dict.Add ("provinceId", GameManager.Instance.Data.UserData.ProvinceId.ToString());
		dict.Add ("provinceName", GameManager.Instance.Data.UserData.ProvinceName);
		dict.Add ("cityId", GameManager.Instance.Data.UserData.CityId.ToString());
		dict.Add ("cityName", GameManager.Instance.Data.UserData.CityName);
		dict.Add ("districtId", GameManager.Instance.Data.UserData.DistrictId.ToString());
		dict.Add ("districtName", GameManager.Instance.Data.UserData.DistrictName);
		dict.Add ("schoolId", GameManager.Instance.Data.UserData.SchoolId);
		dict.Add ("schoolName", GameManager.Instance.Data.UserData.SchoolName);
		// Packs grade and term into one number as grade × 10 + term, so grade 3 with term 2 is
		// sent as "32". Term must stay within 0–9 for the division in onLogin to recover both
		// parts.
		dict.Add ("grade", ((int)GameManager.Instance.Data.UserData.UserGrade * 10 + (int)GameManager.Instance.Data.UserData.UserTerm).ToString ());


		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
			// Every field is logged except the password value, which is masked.
			Debug.Log ("In ModifyUserInfo " + kvp.Key + "is :" + (kvp.Key == "password" ? "***" : kvp.Value));
		}
		WWW www = new WWW(MODIFY_USER_INFO_URL, form);
		StartCoroutine(onModifyNickNameAndHeadUrl(www));
	}

	/// <summary>
	/// Reports the profile update as a bool on "SetNickNameAndHeadUrl": true for status 0 and false
	/// otherwise. Any exception from the broadcast is caught and logged, so the coroutine always
	/// finishes.
	/// </summary>
	private IEnumerator onModifyNickNameAndHeadUrl(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{
				try
				{
					Messenger.Broadcast<bool>("SetNickNameAndHeadUrl",false);
				}catch(System.Exception ex)
				{
					Debug.Log("Error in SetNickNameAndHeadUrl false" + ex.Message);
				}
			}else{
				try{
					Messenger.Broadcast<bool>("SetNickNameAndHeadUrl",true);
				}catch(System.Exception ex)
				{
					Debug.Log("Error in SetNickNameAndHeadUrl true" + ex.Message);
				}
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onModifyNickNameAndHeadUrl: " +www.error);
		}		
	}

	/// <summary>
	/// Posts a province and city id and asks for the districts under them.
	/// </summary>
	public void GetDistricts(int provinceId,int cityId){
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add ("provinceId" ,provinceId.ToString());
		dict.Add ("cityId" ,cityId.ToString());

		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		WWW www = new WWW(GET_DISTRICT_RUL, form);
		StartCoroutine(onGetDistricts(www));
	}

	private IEnumerator onGetDistricts(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			// A nonzero status is ignored, so "onGetDistrictFromNet" listeners get no reply; on
			// success they receive the whole parsed response.
			if(ret != 0)
			{
				
			}else{

				Messenger.Broadcast<JsonData>("onGetDistrictFromNet",data);
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onGetDistricts: " +www.error);
		}		
	}

	/// <summary>
	/// Posts a school name as the "name" field; a zero status broadcasts the whole response on
	/// "onSearchSchool", and anything else is ignored.
	/// </summary>
	public void SearchSchool(string name){
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add ("name" ,name);

		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		WWW www = new WWW(SEARCH_SCHOOL_URL, form);
		StartCoroutine(onSearchSchool(www));
	}

	private IEnumerator onSearchSchool(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{

			}else{

				Messenger.Broadcast<JsonData>("onSearchSchool",data);
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onSearchSchool: " +www.error);
		}		
	}

	/// <summary>
	/// Posts province, city and district ids; a zero status broadcasts the full response on
	/// "onGetSchools".
	/// </summary>
	public void GetSchools(int provinceId,int cityId,int districtId){
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add ("provinceId" ,provinceId.ToString());
		dict.Add ("cityId" ,cityId.ToString());
		dict.Add ("districtId" ,districtId.ToString());

		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		WWW www = new WWW(GET_SCHOOL_URL, form);
		StartCoroutine(onGetSchools(www));
	}

	private IEnumerator onGetSchools(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{
				
			}else{

				Messenger.Broadcast<JsonData>("onGetSchools",data);
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onGetSchools: " +www.error);
		}		
	}

	/// <summary>
	/// Posts the three location ids to get their display names.
	/// </summary>
	public void GetLocationNameById(int provinceId,int cityId,int districtId){
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add ("provinceId" ,provinceId.ToString());
		dict.Add ("cityId" ,cityId.ToString());
		dict.Add ("districtId" ,districtId.ToString());

		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		WWW www = new WWW(SEARCH_LOCATION_NAME_BY_ID, form);
		StartCoroutine(onGetLocationNameById(www));
	}

	private IEnumerator onGetLocationNameById(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("onGetLocationNameById :" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{
				
			}else{
				// UserData is refreshed before "RefreshLocationName" is broadcast, so listeners
				// read the new names.
				GameManager.Instance.Data.UserData.RefreshLocationName(data);
				try
				{
					Messenger.Broadcast("RefreshLocationName");
				}catch(System.Exception e)
				{
					Debug.Log("Exception in onGetLocationNameById is" + e.Message);
				}
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onGetLocationNameById: " +www.error);
		}		
	}

	/// <summary>
	/// Asks for a random opponent for the current user id.
	/// </summary>
	public void GetRandomMatchUser(){
		string url = GameManager.Instance.Http.HttpGameServerAddress + "/random/user?uid=" + GameManager.Instance.Data.UserData.ID;
		Debug.Log ("GetRandomMatchUser url = "+url);
		WWW www = new WWW(url);
		StartCoroutine(onGetRandomMatchUser(www));
	}

	private IEnumerator onGetRandomMatchUser(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("onGetRandomMatchUser = " + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret == 0)
			{
				// Success passes only the "user" subtree, while failure passes the whole response
				// so listeners can inspect status and other fields.
				Messenger.Broadcast<JsonData>("GetRandomMatchUserSuccess", data["user"]);
			}else if(ret != 0){
				Messenger.Broadcast<JsonData>("GetRandomMatchUserFailed", data);
			}
		}else{
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast<string>("WWWError", "onGetRandomMatchUser: " +www.error);
		}		
	}

	/// <summary>
	/// Posts the mission data string together with the user id and server type to the match-record
	/// host. It needs a prior login that set HttpMatchRecordAddress.
	/// </summary>
	public void SaveDailyMissionData(string dataStr)
	{
		Debug.Log ("In Save DailyMissionData dataStr is " + dataStr);
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add("uid",GameManager.Instance.Data.UserData.ID.ToString());
		dict.Add("server",GameManager.Instance.Http.HttpServerType);
		dict.Add("content",dataStr);

		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		string url = GameManager.Instance.Http.HttpMatchRecordAddress + "/mission/save";
		WWW www = new WWW(url, form);
		StartCoroutine(onSaveDailyMissionData(www));
	}

	/// <summary>
	/// Only status 0 broadcasts "onSaveDailyMissionData". A nonzero status produces no event, and a
	/// transport error becomes "WWWError".
	/// </summary>
	public IEnumerator onSaveDailyMissionData(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("onSaveDailyMissionData :" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{

			}else{
				try
				{
					Messenger.Broadcast("onSaveDailyMissionData");
				}catch(System.Exception e)
				{
					Debug.Log("Exception in onSaveDailyMissionData is" + e.Message);
				}
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onSaveDailyMissionData: " +www.error);
		}		
	}

	/// <summary>
	/// Asks the match-record host for this user's stored daily mission data, keyed by user id and
	/// server type.
	/// </summary>
	public void GetDailyMissionData()
	{
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add("uid",GameManager.Instance.Data.UserData.ID.ToString());
		dict.Add("server",GameManager.Instance.Http.HttpServerType);
		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		string url = GameManager.Instance.Http.HttpMatchRecordAddress + "/mission/get";
		Debug.Log ("GetDailyMissionData url is " + url);
		WWW www = new WWW(url, form);
		StartCoroutine(onGetDailyMissionData(www));
	}

	public IEnumerator onGetDailyMissionData(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("onGetDailyMissionData :" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{
				try
				{
					Messenger.Broadcast("GetDailyMissionDataFailed");
				}catch(System.Exception e)
				{
					Debug.Log("Exception in onSaveDailyMissionData is" + e.Message);
				}
			}else{
				// MissionManager receives the whole response, not just the "data" subtree. When
				// that key is absent, success is only logged.
				if (data.Keys.Contains ("data")) {
					GameManager.Instance.MissionManager.ReadDailyMissionData (data);
				} else {
					Debug.Log ("onGetDailyMissionData data is null");
				}

			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onGetDailyMissionData: " +www.error);
		}		
	}		

	/// <summary>
	/// Saves daily activity data; besides content it always posts a "value" field of "0".
	/// </summary>
	public void SaveDailyActivity(string dataStr)
	{
		Debug.Log ("in SaveDailyActivity dataStr is" + dataStr);
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add("uid",GameManager.Instance.Data.UserData.ID.ToString());
		dict.Add("server",GameManager.Instance.Http.HttpServerType);
		dict.Add("content",dataStr);
		dict.Add("value","0");

		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		string url = GameManager.Instance.Http.HttpMatchRecordAddress + "/activeday/save";
		WWW www = new WWW(url, form);
		StartCoroutine(onSaveDailyActivity(www));
	}

	/// <summary>
	/// Status 0 broadcasts "SaveDailyActivitySuccess" and any other status
	/// "SaveDailyActivityFailed". Both broadcasts are guarded, so a failing listener only logs.
	/// </summary>
	public IEnumerator onSaveDailyActivity(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("onSaveDailyActivity :" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{
				try
				{
					Messenger.Broadcast("SaveDailyActivityFailed");
				}catch(System.Exception e)
				{
					Debug.Log("Exception in onSaveDailyActivity is" + e.Message);
				}
			}else{
				try
				{
					Messenger.Broadcast("SaveDailyActivitySuccess");
				}catch(System.Exception e)
				{
					Debug.Log("Exception in onSaveDailyActivity is" + e.Message);
				}
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onSaveDailyActivity: " +www.error);
		}		
	}

	/// <summary>
	/// Fetches the stored daily activity data; success with a "data" key goes to
	/// MissionManager.ReadDailyActivityData.
	/// </summary>
	public void GetDailyActivity()
	{
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add("uid",GameManager.Instance.Data.UserData.ID.ToString());
		dict.Add("server",GameManager.Instance.Http.HttpServerType);
		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		string url = GameManager.Instance.Http.HttpMatchRecordAddress + "/activeday/get";
		WWW www = new WWW(url, form);
		StartCoroutine(onGetDailyActivity(www));		
	}

	public IEnumerator onGetDailyActivity(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("onGetDailyActivity :" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{
				try
				{
					Messenger.Broadcast("GetDailyActivityFailed");
				}catch(System.Exception e)
				{
					Debug.Log("Exception in onGetDailyActivity is" + e.Message);
				}
			}else{
				if (data.Keys.Contains ("data")) {
					GameManager.Instance.MissionManager.ReadDailyActivityData (data);
				} else {
					Debug.Log ("onGetDailyActivity data is null");
				}

			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onGetDailyActivity: " +www.error);
		}		
	}	

	/// <summary>
	/// Saves weekly activity data to the match-record host with user id, server type and content.
	/// </summary>
	public void SaveWeekActivity(string dataStr)
	{
		Debug.Log ("in SaveWeekActivity dataStr is" + dataStr);
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add("uid",GameManager.Instance.Data.UserData.ID.ToString());
		dict.Add("server",GameManager.Instance.Http.HttpServerType);
		dict.Add("content",dataStr);
		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		string url = GameManager.Instance.Http.HttpMatchRecordAddress + "/activeweek/save";
		WWW www = new WWW(url, form);
		StartCoroutine(onSaveWeekActivity(www));
	}

	public IEnumerator onSaveWeekActivity(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("onSaveWeekActivity :" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{
				try
				{
					Messenger.Broadcast("SaveWeekActivityFailed");
				}catch(System.Exception e)
				{
					Debug.Log("Exception in onSaveWeekActivity is" + e.Message);
				}
			}else{
				try
				{
					Messenger.Broadcast("SaveWeekActivitySuccess");
				}catch(System.Exception e)
				{
					Debug.Log("Exception in onSaveWeekActivity is" + e.Message);
				}
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onSaveWeekActivity: " +www.error);
		}		
	}	

	/// <summary>
	/// Fetches the stored weekly activity data for the current user and server type.
	/// </summary>
	public void GetWeekActivity()
	{
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add("uid",GameManager.Instance.Data.UserData.ID.ToString());
		dict.Add("server",GameManager.Instance.Http.HttpServerType);
		WWWForm form = new WWWForm();

		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		string url = GameManager.Instance.Http.HttpMatchRecordAddress + "/activeweek/get";
		WWW www = new WWW(url, form);
		StartCoroutine(onGetWeekActivity(www));		
	}

	public IEnumerator onGetWeekActivity(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("onGetWeekVitaliy :" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret != 0)
			{
				try
				{
					// The failure event is named "GetWeekVitaliyFailed", unlike the method, so
					// listeners must use this exact string.
					Messenger.Broadcast("GetWeekVitaliyFailed");
				}catch(System.Exception e)
				{
					Debug.Log("Exception in onGetWeekVitaliy is" + e.Message);
				}
			}else{
				if (data.Keys.Contains ("data")) {
					// As with the daily calls, the whole response is handed over, and only when it
					// contains "data".
					GameManager.Instance.MissionManager.ReadWeekActivityData (data);
				} else {
					Debug.Log ("onGetWeekActivity data is null");
				}
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onGetWeekActivity: " +www.error);
		}		
	}

	//探险相关
	public void GetAdventureConfig()
	{
		// The adventure file name is written inline here rather than as one of the file-name
		// constants.
		string url = STATIC_URL+"Adventure.json";
		WWW www = new WWW(url);
		StartCoroutine(onGetAdventureConfig(www));
	}
	public IEnumerator onGetAdventureConfig(WWW www)
	{
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);				
		} else {
			
			Debug.Log ("WWW ERROR: " + www.error);
			// The raw error text is broadcast with no method prefix, unlike most other "WWWError"
			// reports.
			Messenger.Broadcast<string>("WWWError", www.error);
		}
	}

	/// <summary>
	/// Downloads an image from any URL; the GameObject is kept so the texture can be delivered to
	/// it afterwards.
	/// </summary>
	public void DownLoadOnlinePicture(string imageUrl,GameObject item){
		Debug.Log ("DownLoadImage");
		string url = imageUrl;
		Debug.Log ("DownLoadOnline Url is" + url);
		WWW www = new WWW (url);
		StartCoroutine(onDownLoadOnlinePicture(www,imageUrl,item));

	}

	public IEnumerator onDownLoadOnlinePicture(WWW www,string imageUrl,GameObject item){
		yield return www;
		Debug.Log ("onDownLoadImage");
		if (www.error == null)
		{
			Texture2D t2d = www.texture;
			byte[] pngByte = t2d.EncodeToPNG ();
			// The texture is re-encoded as PNG and written under persistentDataPath, named by the
			// URL's hash code. The same URL in one run maps to the same file, and an existing file
			// is overwritten.
			string path = Application.persistentDataPath + "/" + imageUrl.GetHashCode () + ".png";
			File.WriteAllBytes (path, pngByte);

			// Delivery happens only when the item has an OnlinePicture component; otherwise the
			// image is only written to disk.
			if(item.GetComponent<OnlinePicture>() != null){
				item.GetComponent<OnlinePicture>().onDownLoadImage(t2d);
			}

		}
		else
		{
			Debug.Log ("WWW ERROR: " + www.error);
		}
	}

	/// <summary>
	/// Requests one page of offline award items for the current user and server type.
	/// </summary>
	public void GetOfflineAwardItemsOfPage(int page)
	{
		string url = HttpGameServerAddress + "/item/all?pid=" + GameManager.Instance.Data.UserData.ID +
			"&page=" + page + "&server=" + HttpServerType;
		WWW www = new WWW (url);
		Debug.Log ("GetOfflineAwardItemsOfPate url is:" + url);
		StartCoroutine(onGetOfflineAwardItemsOfPage(www,page));
	}

	private IEnumerator onGetOfflineAwardItemsOfPage(WWW www,int page)
	{
		yield return www;
		if (www.error == null) {
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			// The page number travels through the coroutine so DeserializeOfflineAward knows which
			// page the data belongs to.
			GameManager.Instance.OnlineGame.DeserializeOfflineAward (data,page);
		} else {
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast<string>("WWWError", "onGetOfflineAwardItemsOfPage:" + www.error);
		}
	}


	//线下奖励页面获取物品
	public void GetOfflineRewardsInMission(JsonData jd)
	{
		// Every key of jd becomes a form field, and each value must hold a JSON string for the
		// cast to succeed. This posts to the same endpoint as GetOfflineRewards.
		Debug.Log ("JsonData in GetOfflineRewards is " + jd.ToJson ());
		string url = HttpGameServerAddress + "/save/match/award";
		Debug.Log ("Url is " + url);

		WWWForm form = new WWWForm ();
		foreach (string ele in jd.Keys) {
			form.AddField (ele, (string)jd [ele]);
		}

		WWW www = new WWW (url, form);
		StartCoroutine(onGetOfflineRewardsInMission(www));
	}

	private IEnumerator onGetOfflineRewardsInMission(WWW www)
	{
		yield return www;
		if (www.error == null) {
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData jsonData = JsonMapper.ToObject (Result);
			int status  = (int)jsonData["status"];
			if( status== 0){
			}
		} else {
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast<string>("WWWError", "onGetOfflineRewardsInMission: " + www.error);
		}
	}


	//领取奖励
	public void GetOfflineRewards(JsonData jd)
	{
		Debug.Log ("JsonData in GetOfflineRewards is " + jd.ToJson ());
		string url = HttpGameServerAddress + "/save/match/award";
		Debug.Log ("Url is " + url);

		WWWForm form = new WWWForm ();
		foreach (string ele in jd.Keys) {
			form.AddField (ele, (string)jd [ele]);
		}

		WWW www = new WWW (url, form);
		StartCoroutine(onGetOfflineRewards(www));
	}

	private IEnumerator onGetOfflineRewards(WWW www)
	{
		yield return www;
		if (www.error == null) {
			Debug.Log ("WWW OK!:" + www.text);
			Result = www.text;
			JsonData jsonData = JsonMapper.ToObject (Result);
			int status  = (int)jsonData["status"];
			// The outcome goes straight to RewardManager rather than through Messenger: status 0
			// means success, and anything else means failure.
			if( status== 0){
				GameManager.Instance.RewardManager.onGetOfflineRewardSuccess();

			}else{
				GameManager.Instance.RewardManager.onGetOfflineRewardFailed();
			}
		} else {
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast<string>("WWWError", "onGetOfflineRewards: " + www.error);
		}
	}

	//个人排行榜本周排行榜 matchID:比赛ID userID:玩家ID maxRange:显示几条信息
	public void GetIndivTournamentRankList(int matchID,int userID,int maxRange)
	{
		// The sort type is fixed at 0 here, whereas GetIndivRegularRankList sends the caller's
		// sort type.
		string url = HttpGameServerAddress + "/match/newrank?id=" + matchID + "&uid=" + userID +
			"&type=" + 0 + "&range_max=" + maxRange;
		Debug.Log ("GetIndivTournamentRankList url = " + url);
		StartCoroutine(onGetIndivTournamentRankList(new WWW(url)));
	}

	private IEnumerator onGetIndivTournamentRankList(WWW www)
	{
		yield return www;
		if (www.error == null) {
			Result = www.text;
			Debug.Log ("onGetIndivTournamentRankList Result = " + Result);
			JsonData data = JsonMapper.ToObject (Result);
			// The list is deserialized before "GetRankList" fires with the response's "index". The
			// regular rank list uses the same event name, so listeners cannot tell the two
			// requests apart by name.
			GameManager.Instance.OnlineGame.DeserializeIndivTournamentRankList (data);
			Messenger.Broadcast<int> ("GetRankList", (int)data ["index"]);
		} else {
			Debug.Log ("WWW ERROR: " + www.error);
		}
	}

	//获取本周玩家分数
	public void GetIndivTournamentLastWeekUserRank(int matchID,int userID)
	{
		string url = HttpGameServerAddress + "/match/week/score?id=" + matchID + "&uid=" + userID;
		Debug.Log ("GetIndivTournamentLastWeekUserRank url = " + url);
		StartCoroutine(onGetIndivTournamentLastWeekUserRank(new WWW(url)));
	}

	private IEnumerator onGetIndivTournamentLastWeekUserRank(WWW www)
	{
		yield return www;
		if (www.error == null) {
			Result = www.text;
			Debug.Log ("onGetIndivTournamentLastWeekUserRank Result = " + Result);
			JsonData data = JsonMapper.ToObject (Result);
		} else {
			Debug.Log ("WWW ERROR: " + www.error);
		}
	}

	//个人排行榜累计排行榜 matchID:比赛ID userID:玩家ID maxRange:显示几条信息
	public void GetIndivTournamentTotalRankList(int matchID,int userID,int maxRange)
	{
		// Requests the cumulative ranking, capped at maxRange entries, for the given match and
		// user.
		string url = HttpGameServerAddress + "/match/onerank?id=" + matchID + "&uid=" + userID +
			"&range_max=" + maxRange;

		Debug.Log ("GetIndivTournamentTotalRankList url = " + url);
		StartCoroutine(onGetIndivTournamentTotalRankList(new WWW(url)));
	}

	private IEnumerator onGetIndivTournamentTotalRankList(WWW www)
	{
		yield return www;
		if (www.error == null) {
			Result = www.text;
			Debug.Log ("onGetIndivTournamentTotalRankList Result = " + Result);
			JsonData data = JsonMapper.ToObject (Result);
			GameManager.Instance.OnlineGame.DeserializeIndivTotalTournamnetRankList (data);
			// Deserializes first, then broadcasts "GetTotalRankList" with the response's "index";
			// a transport error is only logged.
			Messenger.Broadcast<int> ("GetTotalRankList", (int)data ["index"]);
		} else {
			Debug.Log ("WWW ERROR: " + www.error);
		}
	}

	//个人累计赛排行榜自己
	public void GetIndivTournamentSelfRank(int matchID,int userID)
	{
		// Asks for the user's own place in the cumulative ranking; the match id is passed along to
		// the deserializer.
		string url = HttpGameServerAddress + "/match/onerank/myself?id=" + matchID + "&uid=" + userID;

		Debug.Log ("GetIndivTournamentSelfRank url = " + url);
		StartCoroutine(onGetIndivTournamentSelfRank(new WWW(url),matchID));
	}

	private IEnumerator onGetIndivTournamentSelfRank(WWW www,int matchId)
	{
		yield return www;
		if (www.error == null) {
			Result = www.text;
			Debug.Log ("onGetIndivTournamentSelfRank Result = " + Result);
			JsonData data = JsonMapper.ToObject (Result);
			GameManager.Instance.OnlineGame.DeserializeIndivTournamentSelfRank (data,matchId);
		} else {
			Debug.Log ("WWW ERROR: " + www.error);
		}
	}

	//个人排行榜排行榜 matchID:比赛ID userID:玩家ID rankListSortType:榜单排序类型 maxRange:显示几条信息
	public void GetIndivRegularRankList(int matchId,MatchConfigData.RankListSortType rankListSortType,int maxRange)
	{
		string url = HttpGameServerAddress + "/match/newrank?id=" + matchId + "&uid=" + GameManager.Instance.Data.UserData.ID +
			"&type=" + (int) rankListSortType + "&range_max=" + maxRange;
		Debug.Log ("GetIndivRegularRankList url is" + url);
		StartCoroutine(onGetIndivRegularRankList(new WWW(url)));
	}

	private IEnumerator onGetIndivRegularRankList(WWW www)
	{
		yield return www;
		if (www.error == null) {
			Result = www.text;		
			Debug.Log ("Result = " + www.text);
			JsonData data = JsonMapper.ToObject (Result);
				GameManager.Instance.OnlineGame.DeserializeIndivRegularRankList (data);
				Messenger.Broadcast<int> ("GetRankList", (int)data ["index"]);
		} else {
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast<string>("WWWError", "onGetRankList: " +www.error);
		}
	}

	//个人排行榜自己 matchID:比赛ID rankListSortType:榜单排序类型
	public void GetIndivRegularSelfRank(int matchId,MatchConfigData.RankListSortType rankListSortType)
	{
		// The sort type is shifted by one before sending. A RankListSortType of 0 gives type=1
		// here, while the list request for the same sort sends type=0.
		string url = HttpGameServerAddress + "/match/myself?id=" + matchId +
			"&type=" + (int) (rankListSortType + 1) + "&uid=" + GameManager.Instance.Data.UserData.ID;
		StartCoroutine(onGetIndivRegularSelfRank(new WWW(url),matchId));
	}

	private IEnumerator onGetIndivRegularSelfRank(WWW www,int matchId)
	{
		yield return www;
		if (www.error == null) {
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			GameManager.Instance.OnlineGame.DeserializeIndivRegularSelfRank (data,matchId);
		} else {
			Debug.Log ("WWW ERROR: " + www.error);
			Messenger.Broadcast<string>("WWWError", "onGetUserRankNumber: " +www.error);
		}
	}



	/// <summary>
	/// Posts the username and an entry code to the match-record host. Status 0 broadcasts
	/// "EntrySuccessWithCode", and anything else passes the server's "message" string.
	/// </summary>
	public void CheckEntryCode(string code){
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add ("guid" ,GameManager.Instance.Data.UserData.UserName);
		dict.Add ("code" ,code);
		WWWForm form = new WWWForm();
		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		WWW www = new WWW(HttpMatchRecordAddress + "/match/save", form);
		Debug.Log ("CheckEntryCode url:" + www.url);
		StartCoroutine(onCheckEntryCode(www));
	}

	private IEnumerator onCheckEntryCode(WWW www){
		yield return www;
		if (www.error == null) 
		{
			Result = www.text;
			Debug.Log ("onCheckEntryCode text is: " + www.text);
			JsonData data = JsonMapper.ToObject (Result);
			int ret = (int)data["status"];
			if(ret == 0)
			{
				Messenger.Broadcast ("EntrySuccessWithCode");
			}else{
				Messenger.Broadcast<string>("EntryFailWithCode",(string)data["message"]);
			}			
		}else{
			Messenger.Broadcast<string>("WWWError", "onCheckHasEntry: " +www.error);
		}
	}

	/// <summary>
	/// Asks whether the user has already entered matchId; the id is passed to the coroutine for
	/// both outcomes.
	/// </summary>
	public void CheckHasEntry(int matchId){
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add ("guid" ,GameManager.Instance.Data.UserData.UserName);
		dict.Add ("mid" ,matchId.ToString());
		WWWForm form = new WWWForm();
		foreach(KeyValuePair<string, string> kvp in dict)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
		WWW www = new WWW(HttpMatchRecordAddress + "/match/check", form);
		Debug.Log ("CheckHasEntry url:" + www.url);
		StartCoroutine(onCheckHasEntry(www,matchId));
	}

	private IEnumerator onCheckHasEntry(WWW www,int matchId){
		yield return www;
		if (www.error == null) 
		{
			Result = www.text;
			Debug.Log ("onCheckHasEntry text is: " + www.text);
			JsonData data = JsonMapper.ToObject (Result);
			GameManager.Instance.OnlineGame.onCheckHasEntry(data,matchId);
		}else{
			// On a transport error the match is removed from CheckingMatchEntry so it is no longer
			// marked as being checked. On success that is left to OnlineGame.onCheckHasEntry.
			GameManager.Instance.OnlineGame.CheckingMatchEntry.Remove(matchId);
			Messenger.Broadcast<string>("WWWError", "onCheckHasEntry: " +www.error);
		}
	}

	/// <summary>
	/// Fetches vigor-request mails for the current user. Only a nonzero status is logged, and the
	/// body stays only in Result.
	/// </summary>
	public void GetAskVigorMails(){
		string url = HttpGameServerAddress + "/askvigor?pid=" + GameManager.Instance.Data.UserData.ID;
		WWW www = new WWW(url);
		StartCoroutine(onGetAskVigorMails(www));
	}

	public IEnumerator onGetAskVigorMails(WWW www){
		yield return www;
		if (www.error == null) 
		{
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int status = (int)data["status"];
			if(status != 0)
			{
				Debug.Log("Error onGetAskVigorMails, status is not 0");
			}
		}else{
			Messenger.Broadcast<string>("WWWError", "onGetAskVigorMails: " +www.error);
		}
	}

	/// <summary>
	/// Sends one mail id in the "ids" query of a GET request. The id is passed to the coroutine,
	/// which only logs a nonzero status.
	/// </summary>
	public void DeleteAskVigorMailById(int id){
		string url = HttpGameServerAddress + "/askvigor/modify?ids=" + id;
		WWW www = new WWW(url);
		StartCoroutine(onDeleteAskVigorMailById(www,id));
	}

	public IEnumerator onDeleteAskVigorMailById(WWW www,int id){
		yield return www;
		if (www.error == null) 
		{
			Result = www.text;
			JsonData data = JsonMapper.ToObject (Result);
			int status = (int)data["status"];
			if(status != 0)
			{
				Debug.Log("Error onDeleteAskVigorMailById, status is not 0");
			}
		}else{
			Messenger.Broadcast<string>("WWWError", "onDeleteAskVigorMailById: " +www.error);
		}
	}

}
