/*
 * Shows the win popup with the same chained count-up as the loss popup. Show stores the totals,
 * resets the counters and scales the panel in. correctRoutine counts correct answers and
 * broadcasts StartGold, and goldRoutine counts in steps of 100 and broadcasts StartScore.
 * scoreRoutine then enables BtnGet and sets the title Animator's Stop flag. The steps are linked
 * through Messenger events subscribed in Start rather than called directly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class PopupWin : MonoBehaviour {

	public Text ResultText;
	public Text GoldText;
	public Text ExpText;
	public Text ScoreText;
	public Button BtnGet;
	public Image Title;

	private int result;
	private int score;
	private int gold;
	private int exp;

	private int curResult;
	private int curScore;
    private int curGold;
	private int curExp;

	void Start(){
		curResult = 0;
		curScore = 0;
        curGold = 0;
        curExp = 0;

		Messenger.AddListener("StartGold", onStartGold);
        Messenger.AddListener("StartExp", onStartExp);
		Messenger.AddListener("StartScore", onStartScore);
		
	}
	
	public void Show(int _result, int _score, int _gold, int _exp, int _medal) {
		BtnGet.interactable = false;
		AudioManager.isBGMPlaying = false;
        AudioManager.AState = AudioManager.AudioState.Result;
		result = _result;
		score = _score;
		gold = _gold;
        exp = _exp;
		curResult = 0;
		curScore = 0;
		curGold = 0;
		curExp = 0;
		// The object must be active before the tween starts, because coroutines cannot start on an
		// inactive object and the counting chain begins when the tween completes.
		gameObject.SetActive(true);
		transform.GetChild(0).localScale = new Vector3(0.2f, 0.2f, 0.2f);
		transform.GetChild(0).DOScale(1.0f, 0.3f).OnComplete(showCorrectCount) ;
	}

	private void showCorrectCount() {
		StartCoroutine(correctRoutine());
	}

	private IEnumerator correctRoutine() {
		// The loop includes result itself, so zero correct answers still shows once and still
		// broadcasts StartGold.
		while (curResult <= result) {
			yield return new WaitForSeconds(0.05f);
			ResultText.text = "答对" + curResult.ToString() + "道题";
			curResult++;
			if (curResult > result) {
				Messenger.Broadcast("StartGold");
			}
		}
	}

	private IEnumerator goldRoutine() {
		while (curGold <= gold) {
			yield return new WaitForSeconds(0.05f);
			GoldText.text = "+" + curGold.ToString();
            // Because gold steps by 100, the exact total is written when the counter passes it.
            // For example, 0 gold shows +0, passes at 100, and moves on to the score.
            curGold += 100;
			if(curGold > gold){
				GoldText.text = "+" + gold.ToString();
				Messenger.Broadcast("StartScore");
			}
		}

    }
	
	private IEnumerator expRoutine() {
		while (curExp <= exp) {
			yield return new WaitForSeconds(0.05f);
			ExpText.text = "+" + curExp.ToString();
			curExp++;
			if(curExp > exp){
				Messenger.Broadcast("StartScore");
			}
		}
		
	}
	private IEnumerator scoreRoutine() {
		while (curScore <= score) {
			yield return new WaitForSeconds(0.05f);
			ScoreText.text = "+" + curScore.ToString();
			curScore++;
			if(curScore > score){
				BtnGet.interactable = true;
                Title.GetComponent<Animator>().SetBool("Stop", true);
			}
		}
	}

	private void onStartGold() {
		Debug.Log("onStartGold");
		StartCoroutine(goldRoutine());
	}
    
	private void onStartExp() {
		Debug.Log("onStartExp");
		StartCoroutine(expRoutine());
	}

	private void onStartScore() {
		Debug.Log("onStartScore");
		StartCoroutine(scoreRoutine());
	}


	public void GetReward() {
        GameManager.Instance.Socket.ExitMatchRoom();
	}

}
