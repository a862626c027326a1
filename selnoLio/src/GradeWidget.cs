/*
 * Fills ButtonList with grade-and-term buttons made from the CityAndGradeButton prefab, destroying
 * the previous set tracked in Buttons first. Selecting a button is handled by CityAndGradeButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GradeWidget : MonoBehaviour
{
    public Text TipText;
    public List<GameObject> Buttons;
    public GameObject ButtonList;

    public void ClearButtons()
    {
        foreach (GameObject obj in Buttons)
        {
            Destroy(obj);
        }
        Buttons.Clear();
    }

    public void InitGrades()
    {
        ClearButtons();
        TipText.text = "请选择年级";
        // Grades 1 to 9 times terms 1 and 2 give 18 buttons. Each id is grade * 10 + term, for
        // example 52 for grade 5 term 2. The label indexes UserData.GradeStr up to 9 and
        // UserData.TermStr up to 2.
        for (int i = 1; i < 10; i++)
        {
            for (int j = 1; j < 3; j++)
            {
                GameObject buttonObj = Instantiate(Resources.Load<GameObject>("EducationSetting/CityAndGradeButton")) as GameObject;
                buttonObj.GetComponent<CityAndGradeButton>().InitCityAndGradeButton(i * 10 + j,
                    UserData.GradeStr[i] + UserData.TermStr[j], CityAndGradeButton.ButtonType.GradeButton);
                buttonObj.transform.SetParent(ButtonList.transform);
                buttonObj.transform.localScale = new Vector3(1, 1, 1);
                Buttons.Add(buttonObj);

            }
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
