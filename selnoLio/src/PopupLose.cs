/*
 * Shows the loss result popup and counts its numbers up in sequence. Show stores the totals,
 * resets the counters and scales the panel in. correctRoutine then counts correct answers and
 * broadcasts StartGold, and goldRoutine counts gold and broadcasts StartScore. scoreRoutine counts
 * the score and finally enables BtnGet. The steps are linked by Messenger events subscribed in
 * Start. GetReward leaves the match room through the socket.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class PopupLose : MonoBehaviour {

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
	private int medal;

	private int curResult;
	private int curScore;
    private int curGold;
    private int curExp;

    void Start()
    {
        curResult = 0;
        curScore = 0;
        curGold = 0;
        curExp = 0;

        Messenger.AddListener("StartGold", onStartGold);
        Messenger.AddListener("StartExp", onStartExp);
        Messenger.AddListener("StartScore", onStartScore);

    }
	
	public void Show(int _result, int _score, int _gold, int _exp, int _medal) {
		// The collect button stays disabled until scoreRoutine reaches the full score.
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

		gameObject.SetActive(true);
		transform.GetChild(0).localScale = new Vector3(0.2f, 0.2f, 0.2f);
		// The first child grows from 0.2 to full size in 0.3 seconds, and the counting starts only
		// when that tween completes.
		transform.GetChild(0).DOScale(1.0f, 0.3f).OnComplete(showCorrectCount) ;
	}

	private void showCorrectCount() {
		StartCoroutine(correctRoutine());
	}

	private IEnumerator correctRoutine() {
		// Counts from 0 through result inclusive, one step every 0.05 seconds. For example, result
		// 3 shows 0, 1, 2, 3 and then starts the gold count.
		while (curResult <= result) {
			yield return new WaitForSeconds(0.05f);
			ResultText.text = "答对" + curResult.ToString() + "道题";
			curResult++;
			if (curResult > result) {
				Messenger.Broadcast("StartGold");
			}
		}
	}

    private IEnumerator goldRoutine()
    {
        while (curGold <= gold)
        {
            yield return new WaitForSeconds(0.05f);
            GoldText.text = "+" + curGold.ToString();
            // Gold rises in steps of 100, and the exact total is written once a step passes it.
            // For example, 250 shows +0, +100, +200, then +250.
            curGold += 100;
            if (curGold > gold)
            {
                GoldText.text = "+" + gold.ToString();
                Messenger.Broadcast("StartScore");
            }
        }

    }

    private IEnumerator expRoutine()
    {
        while (curExp <= exp)
        {
            yield return new WaitForSeconds(0.05f);
            ExpText.text = "+" + curExp.ToString();
            curExp += 1;
            if (curExp > exp)
            {
                Messenger.Broadcast("StartScore");
            }
        }

    }
	private IEnumerator scoreRoutine() {
		while (curScore <= score) {
			yield return new WaitForSeconds(0.05f);
			ScoreText.text = "+" + curScore.ToString();
			curScore++;
			// Reached right after the full score is shown. Enables collection and sets the title
			// Animator's Stop parameter.
			if (curScore > score) {
				BtnGet.interactable = true;
				Title.GetComponent<Animator>().SetBool("Stop", true);
			}
		}
	}

	private void onStartGold() {
		Debug.Log("onStartGold");
        StartCoroutine(goldRoutine());
	}

    private void onStartExp()
    {
        Debug.Log("onStartExp");
        StartCoroutine(expRoutine());
    }

	private void onStartScore() {
		Debug.Log("onStartScore");
		StartCoroutine(scoreRoutine());
	}


    public void GetReward()
    {
        GameManager.Instance.Socket.ExitMatchRoom();
    }

}
