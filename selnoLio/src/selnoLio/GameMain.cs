/*
 * Holds the game's shared HTTP client, game state and question manager as statics, and ticks the
 * game state each frame. On resume it posts the stored guid and password to refresh user data. The
 * request runs as a coroutine on GameDoor.Instance because GameMain is not a MonoBehaviour. A
 * reply with a user object refreshes the user data pool and the gold and hp texts, plus the zige
 * text when buy_book is 1.
 */
using UnityEngine;
using System.Collections;
using LitJson;

namespace selnoLio
{
    public class GameMain
    {
        public const string VERSION_INFO = "1.0.27";
		
	    public static HttpClient m_httpClient = new HttpClient();
		public static HttpClient GetHttpClient(){return m_httpClient;}
		
        public static GameState m_gameState = new GameState();
		public static GameState GetGameClient(){return m_gameState;}

        public static QuestionManager m_question = new QuestionManager();
        public static QuestionManager GetQuestionManager() { return m_question; }

        public void OnApplicationResumePause()
		{
			// Skips the refresh while the stored HttpURL is null or empty.
			if(string.IsNullOrEmpty(GameDataPool.s_ud.HttpURL))
				return;
			
			string url = "https://account.example/get/user";

			WWWForm form = new WWWForm();

			form.AddField("guid",GameDataPool.s_ud.guid);
			form.AddField("password",GameDataPool.s_ud.password);
			
			WWW www = new WWW(url, form);
			
			Debug.Log("OnApplicationResumePause url is " + url);
			
			GameDoor.Instance.StartCoroutine(OnRefreshUserData(www));
		}
		
		public IEnumerator OnRefreshUserData(WWW www)
		{
			yield return www; 
			if (www.error == null)
			{
                string result = www.text;
                JsonData jd = JsonMapper.ToObject(result);

                int status = (int)jd["status"];
                Debug.Log("OnRefreshUserData text is " + www.text);
                // A reply without a user key only logs the status and ends the coroutine.
                if (!jd.Keys.Contains("user"))
                {
                    Debug.Log("OnRefreshUserData failed, status is " + status);
                    yield break;
                }
                GameDataPool.s_ud.RefreshUserData(jd["user"]);
                m_gameState.UpdateGoldText();
                m_gameState.UpdateHpText();
                if (GameDataPool.s_ud.buy_book == 1)
                {
                    m_gameState.UpdateZigeText();
                }
			}
			else
			{
				dlg_msgbox.Instance.ShowMsgErrorBox(false,"网络连接错误\n请点击确定后重试",www.error, null, 0);
			}
		}
		
        public void Init()
        {
            m_gameState.Init();
        }

        public void Unit()
        {
        }

        public void Update(float deltaTime)
        {
            if (m_gameState != null)
                m_gameState.Update();
        }

    }
}
