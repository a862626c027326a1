/*
 * Copies the signed-in player's profile from GameManager's UserData into the profile texts and the
 * head picture whenever InitUserInfo is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfoView : MonoBehaviour {
    public Text NickName;
    public Text UserID;
    public Text Grade;
    public Text City;
    public Text School;
    public Text Level;
    public Text Exp;
    public OnlinePicture UserHead;

    public void InitUserInfo()
    {
        NickName.text = GameManager.Instance.Data.UserData.NickName;
        UserID.text = GameManager.Instance.Data.UserData.ID.ToString();
        // The grade and term enum values index the static string tables; grade value 2 with term
        // value 1 joins GradeStr[2] and TermStr[1].
        Grade.text = UserData.GradeStr[(int)GameManager.Instance.Data.UserData.UserGrade] + UserData.TermStr[(int)GameManager.Instance.Data.UserData.UserTerm];
        // Province, city and district are joined with no separator.
        City.text = GameManager.Instance.Data.UserData.ProvinceName + GameManager.Instance.Data.UserData.CityName + GameManager.Instance.Data.UserData.DistrictName;
        Level.text = GameManager.Instance.Data.UserData.Level.ToString();
        Exp.text = GameManager.Instance.Data.UserData.Exp.ToString();
        UserHead.InitOnlinePicture(GameManager.Instance.Data.UserData.HeadURL);
        School.text = GameManager.Instance.Data.UserData.SchoolName;
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
