/*
 * Builds a two-step location picker. Start loads a city table from the citys JSON resource into
 * CitysDict. InitProvince fills ButtonList with one button per province from the parallel
 * ProvinceId and ProvinceStr arrays. InitCitys replaces those with the cities of the chosen
 * province. Both Init methods spawn CityAndGradeButton prefabs and record them in Buttons, so
 * ClearButtons can destroy the previous set first. Start must have run before InitCitys, or the
 * dictionary is empty and no city buttons appear.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class AreaWidget : MonoBehaviour
{
    public Text TipText;
    public Button BackButton;
    public GameObject ButtonList;

    /// <summary>
    /// Parallel to ProvinceStr: index i of each array describes the same province, so both arrays
    /// must keep the same length and order.
    /// </summary>
    public readonly int[] ProvinceId = { 11, 31, 12, 50, 23, 22, 21, 37, 14, 61, 13, 41, 42, 43, 46, 32, 36, 44, 45, 53, 52, 51, 15, 64, 62, 63, 54, 65, 34, 33, 35 };
    public readonly string[] ProvinceStr = {"北京", "上海", "天津", "重庆", "黑龙江", "吉林", "辽宁", "山东", "山西", 
        "陕西", "河北", "河南", "湖北", "湖南", "海南", "江苏", "江西", "广东", "广西", "云南", "贵州", "四川", "内蒙古", 
        "宁夏", "甘肃", "青海", "西藏", "新疆", "安徽", "浙江", "福建"};

    public Dictionary<int, string> CitysDict = new Dictionary<int, string>();
    public List<GameObject> Buttons = new List<GameObject>();



    // Use this for initialization
    void Start()
    {
        string text = Resources.Load<TextAsset>("Data/citys").text;
        JsonData jsonInfo = JsonMapper.ToObject(text);

        for (int i = 0; i < jsonInfo["citys"].Count; i++){
            // Ids are stored as strings in the JSON and parsed here. A non-numeric id throws
            // FormatException, and a repeated id throws ArgumentException from Dictionary.Add.
            CitysDict.Add(int.Parse((string)jsonInfo["citys"][i]["id"]), (string)jsonInfo["citys"][i]["name"]);
        }
    }

    public void ClearButtons()
    {
        foreach (GameObject obj in Buttons)
        {
            Destroy(obj);
        }
        Buttons.Clear();
    }

    public void InitProvince()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        ClearButtons();
        for (int i = 0; i < ProvinceId.Length; i++)
        {
            GameObject buttonObj = Instantiate(Resources.Load<GameObject>("EducationSetting/CityAndGradeButton")) as GameObject;
            buttonObj.GetComponent<CityAndGradeButton>().InitCityAndGradeButton(ProvinceId[i],
                ProvinceStr[i], CityAndGradeButton.ButtonType.ProvinceButton);
            buttonObj.transform.SetParent(ButtonList.transform);
            buttonObj.transform.localScale = new Vector3(1, 1, 1);
            Buttons.Add(buttonObj);
        }
        BackButton.gameObject.SetActive(false);
        TipText.text =  "请先选择省份";
    }

    public void InitCitys(int provinceId, string provinceStr)
    {
        Debug.Log("InitCitys");
        ClearButtons();
        BackButton.gameObject.SetActive(true);
        TipText.text =  "已选择：" + provinceStr + "/请选择城市";
        int i = 1;
        // City ids are provinceId * 100 + n, with n counting up from 1. The loop stops at the
        // first missing id, so a gap hides every later city. For province 31 it looks up 3101,
        // 3102 and so on until one is absent.
        for (string s = string.Empty; CitysDict.TryGetValue(provinceId * 100 + i, out s); i++)
        {
            GameObject buttonObj = Instantiate(Resources.Load<GameObject>("EducationSetting/CityAndGradeButton")) as GameObject;
            buttonObj.GetComponent<CityAndGradeButton>().InitCityAndGradeButton(provinceId * 100 + i,
                s, CityAndGradeButton.ButtonType.CityButton);
            buttonObj.transform.SetParent(ButtonList.transform);
            buttonObj.transform.localScale = new Vector3(1, 1, 1);
            Buttons.Add(buttonObj);
        }

        // With exactly one city, that button is selected at once, which saves the city to user
        // data and broadcasts SelectCity.
        if (Buttons.Count == 1)
        {
            Buttons[0].GetComponent<CityAndGradeButton>().SelectCityAndGradeButton();
        }
    }

}
