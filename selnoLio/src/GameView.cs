/*
 * Holds scene references for the battle screen (question, answers, gold, items, avatars, HP and
 * combo bars, timer, names, and the result and status panels) so other code can drive them. It
 * contains no logic.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameView : MonoBehaviour {

	public Text Question;
	public Text Author;
	public List<Button> BtnAnswers;

	public Text Gold;
	public List<Button> BtnItems;
	public Button Report;
	public OnlinePicture PlayerAvatar;
	public OnlinePicture OpponentAvatar;
	public GameObject HeroHP;
	public GameObject MonsterHP;
	public GameObject HeroCombo;
	public GameObject MonsterCombo;
	public GameObject Begin;
	public GameObject Win;
	public GameObject Lose;
	public Text Timer;
	public Image TextEffect;
	public Text PlayerName;
	public Text OpponentName;
	public GameObject Hint;
	public GameObject Ready;
	public GameObject Go;
	public GameObject PopupNetworkError;
	
}
