/*
 * Drives a three-step profile wizard: real name, then school, then grade and term. The school is
 * found either by a name search or by walking the province, city, district and school lists. Each
 * screen rebuilds its buttons from prefabs, and both the buttons' picks and the network replies
 * (as JsonData) arrive as Messenger events registered in Awake. Provinces and cities are read once
 * from a local file, while received district and school lists are cached in LSData so Back can
 * rebuild earlier screens without a new request. CurSettingState records the current screen and
 * decides where Back goes.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;

public class EducationSetting : MonoBehaviour {

    /// <summary>
    /// When true, the step bar is hidden, Back closes the panel at once, and a school or grade pick
    /// closes the panel instead of advancing. CloseSet resets it.
    /// </summary>
    public bool SetOneProperty;

    //ui
    public GameObject StepBar;
    public Image Step1;
    public Image Step2;
    public Image Step3;
    public Image SettingTitleIcon; 

    public GameObject RealNameSetting;
    public InputField RealNameInput;
    public Text RealNameTipText;

    public GameObject LocationSetting;
    public GameObject LocationButtonList;
    public List<GameObject> LocationButtons;
    public Text LocationTipText;

    public GameObject SchoolSetting;
    public GameObject SchoolInputBg;
    public InputField SchoolInput;
    public GameObject ManualButton;
    public GameObject EmptyResultTip;
    public GameObject SchoolButtonList;
    public List<GameObject> SchoolButtons;

    public GameObject GradeSetting;
    public GameObject GradeButtonList;
    public List<GameObject> GradeButtons;
    public Text GradeTipText;

    public bool IsManualSelectSchool;

    /// <summary>
    /// Holds the provinces and cities from the local file plus the last district and school lists
    /// received. The no-argument Init methods rebuild their screens from these.
    /// </summary>
    private LocationAndSchoolData LSData = new LocationAndSchoolData();

    public SettingState CurSettingState;

    /// <summary>
    /// The screens the wizard can show; TouchBackButton maps each one to the screen before it.
    /// </summary>
    public enum SettingState
    {
        RealName,
        SearchSchool,
        Province,
        City,
        District,
        School,
        Grade,
    }

    /// <summary>
    /// Step 1 is the name screen, 2 is the school search with the location panel shown beside it,
    /// and 3 is the grade list. Any other value only updates the step bar. Each case clears the
    /// current buttons first, which also empties the search box.
    /// </summary>
    public void SetStep(int step)
    {
        SetStepBar(step);
        switch (step)
        {
            case 1:
                CurSettingState = SettingState.RealName;
                ClearButtons();
                RealNameSetting.gameObject.SetActive(true);
                LocationSetting.gameObject.SetActive(false);
                SchoolSetting.gameObject.SetActive(false);
                GradeSetting.gameObject.SetActive(false);
                SettingTitleIcon.gameObject.SetActive(false);
                SettingTitleIcon.gameObject.SetActive(true);
                SettingTitleIcon.sprite = Resources.Load<Sprite>("EducationSetting/Unions_personalinfo_text_name");     
                break;
            case 2:
                CurSettingState = SettingState.SearchSchool;
                ClearButtons();
                RealNameSetting.gameObject.SetActive(false);
                SchoolSetting.gameObject.SetActive(true);
                SchoolInputBg.gameObject.SetActive(true);
                LocationSetting.gameObject.SetActive(true);
                GradeSetting.gameObject.SetActive(false);
                LocationTipText.text = "请在搜索框中输入您的学校";
                LocationTipText.fontSize = 35;
                EmptyResultTip.GetComponent<Text>().text = "亲，请输入您的学校~";
                EmptyResultTip.SetActive(true);
                SettingTitleIcon.gameObject.SetActive(true);
                SettingTitleIcon.sprite = Resources.Load<Sprite>("EducationSetting/Unions_personalinfo_text_school");                          
                break;
            case 3:
                CurSettingState = SettingState.Grade;
                ClearButtons();
                RealNameSetting.gameObject.SetActive(false);
                LocationSetting.gameObject.SetActive(false);
                GradeSetting.gameObject.SetActive(true);
                InitGrade();
                SettingTitleIcon.sprite = Resources.Load<Sprite>("EducationSetting/Unions_personalinfo_text_grade");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Call after opening the panel for a single-field edit; the mode lasts until CloseSet.
    /// </summary>
    public void SetIsSettingOneProperty()
    {
        SetOneProperty = true;
        StepBar.SetActive(false);
    }

    public void TouchBackButton()
    {
        if (SetOneProperty)
        {
            CloseSet();
            return;
        }
        // Back path: City returns to provinces, District to cities, School to districts or the
        // search step, Province and Grade to the search step, and RealName closes the panel.
        switch (CurSettingState)
        {
            case SettingState.RealName:
                CloseSet();          
                break;
            case SettingState.SearchSchool:
                SetStep(1);
                break;
            case SettingState.Province:
                SetStep(2);
                break;
            case SettingState.City:
                InitProvinceButtonList();
                break;
            case SettingState.District:
                InitCityButtonList();
                break;
            case SettingState.School:
                // An empty cached district list means there is no district screen to return to, so
                // Back goes to the search step instead.
                if (LSData.DistrictList.Count == 0)
                    SetStep(2);
                else
                    InitDistrictButtonList();
                break;
            case SettingState.Grade:
                SetStep(2);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears the single-field mode, so the next opening runs the full wizard unless
    /// SetIsSettingOneProperty is called again.
    /// </summary>
    public void CloseSet()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        SetOneProperty = false;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Step n marks steps 1 to n as done; for example, 2 lights the first two and leaves the third
    /// unlit.
    /// </summary>
    public void SetStepBar(int step)
    {
        switch (step)
        {
            case 1:
                Step1.sprite = Resources.Load<Sprite>("EducationSetting/reg_step1_yes");
                Step2.sprite = Resources.Load<Sprite>("EducationSetting/reg_step2_no");
                Step3.sprite = Resources.Load<Sprite>("EducationSetting/reg_step3_no");
                break;
            case 2:
                Step1.sprite = Resources.Load<Sprite>("EducationSetting/reg_step1_yes");
                Step2.sprite = Resources.Load<Sprite>("EducationSetting/reg_step2_yes");
                Step3.sprite = Resources.Load<Sprite>("EducationSetting/reg_step3_no");                
                break;
            case 3:
                Step1.sprite = Resources.Load<Sprite>("EducationSetting/reg_step1_yes");
                Step2.sprite = Resources.Load<Sprite>("EducationSetting/reg_step2_yes");
                Step3.sprite = Resources.Load<Sprite>("EducationSetting/reg_step3_yes");
                break;
            default:
                break;
        }
        // The step bar is hidden when SetOneProperty is set.
        StepBar.SetActive(!SetOneProperty);
    }

    /// <summary>
    /// Destroys every generated location, grade and school button and empties the three lists. It
    /// also empties SchoolInput, so every list rebuild resets the search text.
    /// </summary>
    public void ClearButtons()
    {
        foreach(GameObject button in LocationButtons)
        {
            Destroy(button);
        }
        foreach(GameObject button in GradeButtons)
        {
            Destroy(button);
        }
        foreach (GameObject button in SchoolButtons)
        {
            Destroy(button);
        }
        GradeButtons.Clear();
        LocationButtons.Clear();
        SchoolButtons.Clear();
        SchoolInput.text = string.Empty;
    }


    /// <summary>
    /// Handles search replies by replacing the cached school list with the reply's schools array.
    /// An empty array leaves the cache empty, shows the no-result tip and creates no buttons.
    /// </summary>
    public void InitSchoolButtonList(JsonData jd)
    {
        ClearButtons();
        JsonData schoolJd = jd["schools"];
        LSData.SchoolList.Clear();
        if (schoolJd.Count == 0)
        {
            
            EmptyResultTip.GetComponent<Text>().text = "没有您要找的学校哦~\n请点击手动选取按钮选择学校~";
            EmptyResultTip.SetActive(true);
            return;
        }
        EmptyResultTip.SetActive(false);       
        for (int i = 0; i < schoolJd.Count; i++)
        {
            LocationAndSchoolData.SchoolData sd = new LocationAndSchoolData.SchoolData(schoolJd[i]);

            LSData.SchoolList.Add(sd);

            GameObject button = Instantiate(Resources.Load<GameObject>("EducationSetting/SchoolButton"));
            button.GetComponent<CityAndGradeButton>().InitSchoolButton(sd.SchoolID, sd.SchoolName, sd.ProvinceID, sd.CityID, sd.DistrictID);
            button.transform.SetParent(SchoolButtonList.transform);
            button.transform.localScale = new Vector3(1f, 1f, 1f);
            SchoolButtons.Add(button);
        }
    }

    /// <summary>
    /// Rebuilds the school buttons from the cached list without sending a request.
    /// </summary>
    public void InitSchoolButtonList()
    {
        ClearButtons();
        for (int i = 0; i < LSData.SchoolList.Count; i++)
        {
            LocationAndSchoolData.SchoolData sd = LSData.SchoolList[i];

            GameObject button = Instantiate(Resources.Load<GameObject>("EducationSetting/SchoolButton"));
            button.GetComponent<CityAndGradeButton>().InitSchoolButton(sd.SchoolID, sd.SchoolName, sd.ProvinceID, sd.CityID, sd.DistrictID);
            button.transform.SetParent(SchoolButtonList.transform);
            button.transform.localScale = new Vector3(1f, 1f, 1f);
            SchoolButtons.Add(button);
        }

    }

    /// <summary>
    /// Handles district replies by replacing the cached district list and showing one button per
    /// district. An empty array leaves the screen blank.
    /// </summary>
    public void InitDistrictButtonList(JsonData jd)
    {
        SettingTitleIcon.sprite = Resources.Load<Sprite>("EducationSetting/Unions_personalinfo_text_country");
        CurSettingState = SettingState.District;
        ClearButtons();
        JsonData districtJd = jd["districts"];
        LSData.DistrictList.Clear();
        for (int i = 0; i < districtJd.Count; i++)
        {
            LocationAndSchoolData.DistrictData dd = new LocationAndSchoolData.DistrictData(districtJd[i]);

            LSData.DistrictList.Add(dd);

            GameObject button = Instantiate(Resources.Load<GameObject>("EducationSetting/CityAndGradeButton"));
            button.GetComponent<CityAndGradeButton>().InitCityAndGradeButton(dd.DistrictID, dd.DistrictName, CityAndGradeButton.ButtonType.DistrictButton);
            button.transform.SetParent(LocationButtonList.transform);
            button.transform.localScale = new Vector3(1f, 1f, 1f);
            LocationButtons.Add(button);
        }
    }

    /// <summary>
    /// Cache-only version used by Back from the school screen. It also hides the school panel that
    /// the school screen turned on.
    /// </summary>
    public void InitDistrictButtonList()
    {
        SettingTitleIcon.sprite = Resources.Load<Sprite>("EducationSetting/Unions_personalinfo_text_country");
        SchoolSetting.gameObject.SetActive(false);
        CurSettingState = SettingState.District;
        ClearButtons();
        for (int i = 0; i < LSData.DistrictList.Count; i++)
        {
            LocationAndSchoolData.DistrictData dd = LSData.DistrictList[i];

            GameObject button = Instantiate(Resources.Load<GameObject>("EducationSetting/CityAndGradeButton"));
            button.GetComponent<CityAndGradeButton>().InitCityAndGradeButton(dd.DistrictID, dd.DistrictName, CityAndGradeButton.ButtonType.DistrictButton);
            button.transform.SetParent(LocationButtonList.transform);
            button.transform.localScale = new Vector3(1f, 1f, 1f);
            LocationButtons.Add(button);
        }
    }

    /// <summary>
    /// Provinces come from the local file read in Awake, so this screen needs no network reply.
    /// </summary>
    public void InitProvinceButtonList()
    {
        SettingTitleIcon.sprite = Resources.Load<Sprite>("EducationSetting/Unions_personalinfo_text_province");
        CurSettingState = SettingState.Province;
        ClearButtons();

        foreach (LocationAndSchoolData.ProvinceData pd in LSData.ProvinceList)
        {
            GameObject button = Instantiate(Resources.Load<GameObject>("EducationSetting/CityAndGradeButton"));
            button.GetComponent<CityAndGradeButton>().InitCityAndGradeButton(pd.ProvinceID, pd.ProvinceName, CityAndGradeButton.ButtonType.ProvinceButton);
            button.transform.SetParent(LocationButtonList.transform);
            button.transform.localScale = new Vector3(1f, 1f, 1f);
            LocationButtons.Add(button);
        }
    }

    /// <summary>
    /// Runs after a province pick. The province is read back from UserData, so it must already be
    /// stored there.
    /// </summary>
    public void onSelectProvince()
    {
        LocationTipText.text = "已选择"+GameManager.Instance.Data.UserData.ProvinceName+" 请选择市";
        InitCityButtonList();
    }

    /// <summary>
    /// Looks up the cities for the province id in UserData. If the file has no cities for that
    /// province, the lookup returns null or an empty list and the screen is left without buttons.
    /// </summary>
    public void InitCityButtonList()
    {
        SettingTitleIcon.sprite = Resources.Load<Sprite>("EducationSetting/Unions_personalinfo_text_city");
        CurSettingState = SettingState.City;
        ClearButtons();
        List<LocationAndSchoolData.CityData> cds = LSData.GetCitysByProvinceId(GameManager.Instance.Data.UserData.ProvinceId);
        if (cds != null && cds.Count != 0)
        {
            foreach (LocationAndSchoolData.CityData cd in cds)
            {
                GameObject button = Instantiate(Resources.Load<GameObject>("EducationSetting/CityAndGradeButton"));
                button.GetComponent<CityAndGradeButton>().InitCityAndGradeButton(cd.CityID, cd.CityName, CityAndGradeButton.ButtonType.CityButton);
                button.transform.SetParent(LocationButtonList.transform);
                button.transform.localScale = new Vector3(1f, 1f, 1f);
                LocationButtons.Add(button);
            }
        }
    }

    public void onSelectCity()
    {
        LocationTipText.text = "已选择" + GameManager.Instance.Data.UserData.ProvinceName + "/" + GameManager.Instance.Data.UserData.CityName ;
        GetDistrictFromNet();
    }

    /// <summary>
    /// Only sends the request; InitDistrictButtonList(JsonData) is the handler registered for
    /// onGetDistrictFromNet in Awake.
    /// </summary>
    public void GetDistrictFromNet()
    {
        GameManager.Instance.Http.GetDistricts(GameManager.Instance.Data.UserData.ProvinceId, GameManager.Instance.Data.UserData.CityId);
    }

    public void onSelectDistrict()
    {
        // Uses the province, city and district ids already stored in UserData.
        GameManager.Instance.Http.GetSchools(GameManager.Instance.Data.UserData.ProvinceId, GameManager.Instance.Data.UserData.CityId, GameManager.Instance.Data.UserData.DistrictId);
    }

    /// <summary>
    /// Handles the school list for a picked district: it hides the search box, shows the manual
    /// button and lists the schools. If the array is empty, it shows the tip with whatever text the
    /// tip last had and returns before the extra empty-school button is added.
    /// </summary>
    public void InitSchoolButtonListWithoutSearch(JsonData jd)
    {
        CurSettingState = SettingState.School;
        ClearButtons();
        SchoolSetting.SetActive(true);
        ManualButton.SetActive(true);
        SchoolInputBg.SetActive(false);       
        
        LocationTipText.text = "请选择您的学校";
        SettingTitleIcon.sprite = Resources.Load<Sprite>("EducationSetting/Unions_personalinfo_text_school");

        JsonData schoolJd = jd["schools"];
        if (schoolJd.Count == 0)
        {
            EmptyResultTip.SetActive(true);
            return;
        }
        EmptyResultTip.SetActive(false);
        for (int i = 0; i < schoolJd.Count; i++)
        {
            LocationAndSchoolData.SchoolData sd = new LocationAndSchoolData.SchoolData(schoolJd[i]);

            LSData.SchoolList.Add(sd);

            GameObject button = Instantiate(Resources.Load<GameObject>("EducationSetting/SchoolButton"));
            button.GetComponent<CityAndGradeButton>().InitSchoolButton(sd.SchoolID, sd.SchoolName, sd.ProvinceID, sd.CityID, sd.DistrictID);
            button.transform.SetParent(SchoolButtonList.transform);
            button.transform.localScale = new Vector3(1f, 1f, 1f);
            SchoolButtons.Add(button);
        }

        // An extra button after the real schools, set up by InitEmptySchoolButton.
        GameObject emptyButton = Instantiate(Resources.Load<GameObject>("EducationSetting/SchoolButton"));
        emptyButton.GetComponent<CityAndGradeButton>().InitEmptySchoolButton();
        emptyButton.transform.SetParent(SchoolButtonList.transform);
        emptyButton.transform.localScale = new Vector3(1f, 1f, 1f);
        SchoolButtons.Add(emptyButton);
    }

    public void InitGrade()
    {
        ClearButtons();
        CurSettingState = SettingState.Grade;
        GradeTipText.text = "请选择年级";
        SettingTitleIcon.sprite = Resources.Load<Sprite>("EducationSetting/Unions_personalinfo_text_city");
        // Nine grades times two terms make 18 buttons. Each id packs grade and term as
        // grade*10+term; for example, grade 3 term 2 gives 32. GradeStr needs indices 1 to 9 and
        // TermStr indices 1 to 2.
        for (int i = 1; i < 10; i++)
        {
            for (int j = 1; j < 3; j++)
            {
                GameObject button = Instantiate(Resources.Load<GameObject>("EducationSetting/CityAndGradeButton"));
                button.GetComponent<CityAndGradeButton>().InitCityAndGradeButton(i * 10 + j, UserData.GradeStr[i] + UserData.TermStr[j], CityAndGradeButton.ButtonType.GradeButton);
                button.transform.SetParent(GradeButtonList.transform);
                button.transform.localScale = new Vector3(1f, 1f, 1f);
                GradeButtons.Add(button);
            }
        }
    }

    public void onSelectGrade()
    {       
        // Both modes end with the panel hidden. Single-field mode also plays the sound and clears
        // the flag through CloseSet.
        if (SetOneProperty)
        {
            CloseSet();           
        }
        this.gameObject.SetActive(false);
        
        // A BroadcastException from the finish message is logged instead of stopping the handler.
        try
        {
            Messenger.Broadcast("SetEducationFinish");
        }
        catch (Messenger.BroadcastException e)
        {

            Debug.Log("Exception is :" + e.Message);
        }
    }

    public void onSelectSchool()
    {
        if (SetOneProperty)
        {
            CloseSet();
        }
        else
        {
            SetStep(3);
        }
    }

	/// <summary>
	/// Loads provinces and cities before any list is drawn, then subscribes to button picks and
	/// network replies. Awake runs once, the first time the object becomes active.
	/// </summary>
	void Awake () {
        LSData.ReadLocationFile();
        Messenger.AddListener("SelectProvince", onSelectProvince);
        Messenger.AddListener("SelectCity", onSelectCity);
        Messenger.AddListener("SelectDistrict", onSelectDistrict);
        Messenger.AddListener("SelectGrade", onSelectGrade);
        Messenger.AddListener("SelectSchool", onSelectSchool);
        Messenger.AddListener<JsonData>("onSearchSchool", InitSchoolButtonList);
        Messenger.AddListener<JsonData>("onGetDistrictFromNet", InitDistrictButtonList);
        Messenger.AddListener<JsonData>("onGetSchools", InitSchoolButtonListWithoutSearch);
    }

    public void SetRealName()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        // An empty name keeps the user on step 1 and shows a tip.
        if (RealNameInput.text == string.Empty)
        {
            RealNameTipText.gameObject.SetActive(true);
            RealNameTipText.text = "姓名不能为空";
            return;
        }
        GameManager.Instance.Data.UserData.RealName = RealNameInput.text;
        SetStep(2);
    }

    public void SearchSchoolByName()
    {
        // Empty input returns silently, with no sound and no request.
        if(SchoolInput.text == string.Empty)
        {
            return;
        }
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        LocationTipText.text = "找不到您的学校请点击屏幕左下角按钮";
        LocationTipText.fontSize = 29;
        // InitSchoolButtonList(JsonData) is the handler registered for onSearchSchool.
        GameManager.Instance.Http.SearchSchool(SchoolInput.text);
    }

    /// <summary>
    /// Switches from search to the province list. CurSettingState becomes Province, so Back returns
    /// to the search step.
    /// </summary>
    public void StartManualSettingSchool()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        SchoolSetting.gameObject.SetActive(false);
        InitProvinceButtonList();
        LocationTipText.text = "请先选择省";
    }

	void Update () {
	
	}
}
