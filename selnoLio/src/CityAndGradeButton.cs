/*
 * Provides one reusable button for every step of the location and grade setup. An Init method
 * fills only the fields for its ButtonType and sets the label. SelectCityAndGradeButton later
 * copies those fields into GameManager's UserData, saves it and broadcasts a Messenger event named
 * after the step. AreaWidget and GradeWidget create these buttons from a prefab. School buttons
 * also carry province, city and district ids, so picking a school fills the whole location at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityAndGradeButton : MonoBehaviour
{
    public Text ButtonText;
    public int ProvinceId;
    public string ProvinceName;
    public int CityId;
    public string CityName;
    public int DistrictId;
    public string DistrictName;
    public string SchoolId;
    public string SchoolName;
    public int GradeId;
    public string GradeName;
    public int TermId;
    public string TermName;

    public enum ButtonType
    {
        GradeButton,
        ProvinceButton,
        CityButton,
        DistrictButton,
        SchoolButton
    };
    public ButtonType buttonType;

    /// <summary>
    /// Only ProvinceButton, CityButton, DistrictButton and GradeButton are handled here. Passing
    /// SchoolButton sets just the type and leaves the label unchanged, because school buttons are
    /// set up by InitSchoolButton or InitEmptySchoolButton.
    /// </summary>
    public void InitCityAndGradeButton(int _contentId, string _contentStr, ButtonType _type)
    {
        buttonType = _type;
        switch (_type)
        {
            case ButtonType.ProvinceButton:
                ProvinceId = _contentId;
                ProvinceName = _contentStr;
                ButtonText.text = ProvinceName;
                break;
            case ButtonType.CityButton:
                CityId = _contentId;
                CityName = _contentStr;
                ButtonText.text = CityName;
                break;
            case ButtonType.DistrictButton:
                DistrictId = _contentId;
                DistrictName = _contentStr;
                ButtonText.text = DistrictName;
                break;
            case ButtonType.GradeButton:
                // Grade buttons pack two values into one id as grade * 10 + term, so 32 gives
                // GradeId 3 and TermId 2. Terms must stay below 10 for this to work.
                GradeId = _contentId / 10;
                TermId = _contentId % 10;
                ButtonText.text = _contentStr;
                break;

        }
        buttonType = _type;
    }

    /// <summary>
    /// Builds the entry for a user whose school is not listed. The empty SchoolName is what
    /// SelectCityAndGradeButton tests to take its no-school branch, and the location ids are
    /// zeroed.
    /// </summary>
    public void InitEmptySchoolButton()
    {
        buttonType = ButtonType.SchoolButton;
        SchoolId = string.Empty;
        SchoolName = string.Empty;
        ProvinceId = 0;
        CityId = 0;
        DistrictId = 0;
        ButtonText.text = "没有我的学校";
    }

    public void InitSchoolButton(string schoolId, string schoolName, int provinceId, int cityId, int districtId)
    {
        buttonType = ButtonType.SchoolButton;
        SchoolId = schoolId;
        SchoolName = schoolName;
        ProvinceId = provinceId;
        CityId = cityId;
        DistrictId = districtId;
        ButtonText.text = SchoolName;
    }

    public void TestButton()
    {
        Debug.Log("TestButton");
    }

    /// <summary>
    /// Each branch writes only its own step into UserData and saves before broadcasting, so
    /// listeners of the event read the stored choice.
    /// </summary>
    public void SelectCityAndGradeButton()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        if (buttonType == ButtonType.ProvinceButton)
        {
            GameManager.Instance.Data.UserData.ProvinceId = ProvinceId;
            GameManager.Instance.Data.UserData.ProvinceName = ProvinceName;
            GameManager.Instance.Data.UserData.SaveUserData();
            Messenger.Broadcast("SelectProvince");
        }
        else if (buttonType == ButtonType.CityButton)
        {
            GameManager.Instance.Data.UserData.CityId = CityId;
            GameManager.Instance.Data.UserData.CityName = CityName;
            GameManager.Instance.Data.UserData.SaveUserData();
            Messenger.Broadcast("SelectCity");
        }
        else if (buttonType == ButtonType.DistrictButton)
        {
            GameManager.Instance.Data.UserData.DistrictId = DistrictId;
            GameManager.Instance.Data.UserData.DistrictName = DistrictName;
            GameManager.Instance.Data.UserData.SaveUserData();
            Messenger.Broadcast("SelectDistrict");
        }
        else if (buttonType == ButtonType.GradeButton)
        {
            // These casts rely on the Grade and Term enums matching the numbers unpacked in
            // InitCityAndGradeButton.
            GameManager.Instance.Data.UserData.UserGrade = (Grade)GradeId;
            GameManager.Instance.Data.UserData.UserTerm = (Term)TermId;
            GameManager.Instance.Data.UserData.SaveUserData();
            Messenger.Broadcast("SelectGrade");
        }
        else if (buttonType == ButtonType.SchoolButton)
        {
            // A real school overwrites the whole saved location with the ids this button carries.
            // The no-school branch keeps the saved location and stores SchoolId "0".
            if (SchoolName != string.Empty)
            {
                GameManager.Instance.Data.UserData.ProvinceId = ProvinceId;
                GameManager.Instance.Data.UserData.ProvinceName = ProvinceName;
                GameManager.Instance.Data.UserData.CityId = CityId;
                GameManager.Instance.Data.UserData.CityName = CityName;
                GameManager.Instance.Data.UserData.DistrictId = DistrictId;
                GameManager.Instance.Data.UserData.DistrictName = DistrictName;
                GameManager.Instance.Data.UserData.SchoolId = SchoolId;
                GameManager.Instance.Data.UserData.SchoolName = SchoolName;
                GameManager.Instance.Data.UserData.SaveUserData();
            }
            else
            {
                GameManager.Instance.Data.UserData.SchoolId = "0";
                GameManager.Instance.Data.UserData.SchoolName = SchoolName;
                GameManager.Instance.Data.UserData.SaveUserData();
            }
            // Runs in both branches with this button's ids, which are zero for the empty-school
            // entry.
            GameManager.Instance.Http.GetLocationNameById(ProvinceId, CityId, DistrictId);
            Messenger.Broadcast("SelectSchool");
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
