/*
 * Shows the confirmation step before entering a match. Show keeps the config it is given. For
 * individual regular, individual tournament and guild regular matches, it also picks a random
 * question, stores it on the online game's current match config, and shows the question's subject
 * card and the vigor cost. ConfirmEnterMatch compares that cost with the player's vigor and either
 * broadcasts EnterMatchPreLoading or closes and requests a notice popup. Show therefore has to run
 * first to set matchConfig.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupEnterMatch : MonoBehaviour {
    
    public MainController Controller;
    public Image SubjectCard;
    public GameObject NoGuildWarCostBg;
    public Text NoGuildWarCostVigorText;
    public GameObject GuildWarCostBg;
    public List<GameObject> GuildWarCostItems;
    private MatchConfigData matchConfig;

    void Start()
    {
    }

    public void Show(MatchConfigData data)
    {
        Debug.Log("PopupEnterMatch Show");
        matchConfig = data;
        // Other match types skip this block, so the card and cost panels keep whatever an earlier
        // call set.
        if(matchConfig.Type == MatchConfigData.MatchType.IndivRegular
            || matchConfig.Type == MatchConfigData.MatchType.IndivTournament
            || matchConfig.Type == MatchConfigData.MatchType.GuildRegular)
        {
            MatchQuestionData matchQuestionData = matchConfig.GetRandomQuestion();
            GameManager.Instance.OnlineGame.getCurMatchConfig().CurMatchQuestionData = matchQuestionData;
            Debug.Log("MatchCard img is Unions_main_button_course_" + matchQuestionData.QuestionCourseStr);
            SubjectCard.sprite = Resources.Load<Sprite>("Subject/Unions_main_button_course_" + matchQuestionData.QuestionCourseStr);
            GuildWarCostBg.SetActive(false);
            NoGuildWarCostBg.SetActive(true);
            NoGuildWarCostVigorText.text = matchConfig.VigorCost.ToString();
        }
        gameObject.SetActive(true);
        // Only the first child is moved, dropping from 1.5 screen heights to the centre.
        transform.GetChild(0).position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0);
        transform.GetChild(0).DOMoveY(Screen.height * 0.5f, 0.5f).SetEase(Ease.OutBack);
    }
    public void Close()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        gameObject.SetActive(false);
    }

    public void ConfirmEnterMatch(){
        Debug.Log("ConfirmEnterMatch");
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        // Equal values pass, so a cost of 5 with exactly 5 vigor still enters.
        if(matchConfig.VigorCost <= 
            GameManager.Instance.Data.UserData.Vigor){
            Debug.Log("EnterMatchPreLoading");

            Messenger.Broadcast("EnterMatchPreLoading");
        }else{
            Close();
            Messenger.Broadcast<string,string>("ShowNoticePopup", "您的体力不够，\n请购买体力后再来哦~", "参赛失败");
        }
    }
}
