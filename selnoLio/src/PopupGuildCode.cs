/*
 * Gates guild creation behind a code. CheckCode compares the lowercased input with a fixed value.
 * On a match it hides the top panels and this popup and opens PopupCreateGuild; otherwise it shows
 * an error in Info.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupGuildCode : MonoBehaviour {
    public MainController Controller;
    public InputField Code;
    public Text Info;

    public void CheckCode() {
        // Lowercasing makes the comparison ignore letter case.
        string text = Code.text.ToLower();
        if (text == "dmxt") {
            Controller.View.PanelGold.gameObject.SetActive(false);
            Controller.View.PanelDiamond.gameObject.SetActive(false);
            Controller.View.PanelVigor.gameObject.SetActive(false);
            Controller.View.PopupCreateGuild.gameObject.SetActive(true);
            gameObject.SetActive(false);
        } else {
			Info.gameObject.SetActive(true);
			Info.text = "创建码错误";
        }
    }
    public void Close() {
        Info.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
