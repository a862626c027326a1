/*
 * Drives the opponent-matching screen. Start fills in the player's name, avatar and course icon
 * and hides the opponent's widgets. StartLoadingMatch asks the server for a random opponent and
 * bobs the searching icon until opponent data has arrived. It then reveals the opponent and runs a
 * countdown that loads the game scene. The opponent's name and avatar are set only by
 * LoadOpponentData, which is called separately.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class MatchMatingView : MonoBehaviour {

	public Text PlayerName;
	public Text OpponentName;
	public Image UserCourseIcon;
	public Image OpponentCourseIcon;
	public OnlinePicture PlayerAvatar;
	public OnlinePicture OpponentAvatar;
	public Image CountDown;
	
	public GameObject CountDownBg;
	public GameObject SearchingIcon;
	
	public int TotalCount = 3;
	/// <summary>
	/// Current countdown value, lowered once per second by countdownRoutine.
	/// </summary>
	int count = 3;
	Vector3 SearchingOriPos;
	int searchCount = 0;

	// Use this for initialization
	void Start () {
		Debug.Log("GameManager.Instance.OnlineGame.getCurMatchConfig().CurMatchQuestionData.QuestionCourseStr " + GameManager.Instance.OnlineGame.getCurMatchConfig().CurMatchQuestionData.QuestionCourseStr);
		UserCourseIcon.sprite = Resources.Load<Sprite>("Subject/Unions_main_button_course_" + GameManager.Instance.OnlineGame.getCurMatchConfig().CurMatchQuestionData.QuestionCourseStr);

		PlayerName.text = GameManager.Instance.Data.UserData.NickName;
		PlayerAvatar.InitOnlinePicture(GameManager.Instance.Data.UserData.HeadURL);
		
		OpponentName.gameObject.SetActive(false);
		OpponentAvatar.transform.parent.gameObject.SetActive(false);
		OpponentCourseIcon.gameObject.SetActive(false);
	}
	
	public void StartLoadingMatch()
	{
		GameManager.Instance.Http.GetRandomMatchUser();
		// The starting position is the centre of the bobbing, so it must be captured before the
		// first tween.
		SearchingOriPos = SearchingIcon.transform.position;
		moveUp();
	}
	
	public void LoadOpponentData()
	{
		OpponentName.text = GameManager.Instance.Data.Opponent.NickName;
		OpponentAvatar.InitOnlinePicture(GameManager.Instance.Data.Opponent.HeadURL);
	}
	
	IEnumerator countdownRoutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			// From 3, the sprites shown are Number_2, Number_1 and Number_0, one second apart, and
			// the scene loads as soon as Number_0 is set.
			count--;
			string path = "ArenaMatch/Number_"+ count.ToString();
			Sprite newSprite = Resources.Load<Sprite>(path);
			if(newSprite)
			{
				CountDown.sprite = newSprite;
			}
			else
			{
				Debug.Log("number sprite not found");
			}
			
			if (count <= 0)
			{
				// Only guild regular matches skip joining a socket match room before the scene
				// change.
				if (GameManager.Instance.OnlineGame.getCurMatchConfig().Type != MatchConfigData.MatchType.GuildRegular )
				{
					GameManager.Instance.Socket.EnterMatchRoom(GameManager.Instance.OnlineGame.getCurMatchConfig().MatchId);
				}
				Application.LoadLevel("GameScene");
				yield break;
			}
		}
	}
	
	void moveUp()
	{
		searchCount++;
		// This is checked only at the top of each bob. Calls 1, 2 and 3 happen at about 0, 2 and 4
		// seconds, so the reveal comes no earlier than 4 seconds in. The loop keeps running while
		// either opponent field is empty.
		if (searchCount > 2 && GameManager.Instance.Data.Opponent.NickName != string.Empty && GameManager.Instance.Data.Opponent.HeadURL != string.Empty)
		{
			SearchingIcon.gameObject.SetActive(false);
			OpponentName.gameObject.SetActive(true);
			OpponentAvatar.transform.parent.gameObject.SetActive(true);
			OpponentCourseIcon.gameObject.SetActive(true);
			
			CountDownBg.gameObject.SetActive(true);
			StartCoroutine(countdownRoutine());
			return;
		}
		SearchingIcon.transform.DOMoveY(SearchingOriPos.y + 100, 1f).OnComplete(moveDown);
	}
	
	void moveDown()
	{ 
		SearchingIcon.transform.DOMoveY(SearchingOriPos.y - 100, 1f).OnComplete(moveUp); 
	}
	
}
