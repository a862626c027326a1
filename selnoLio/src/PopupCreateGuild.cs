/*
 * Runs the guild creation form. Tapping an icon button records its 1-based position and leaves
 * only that button's image showing. CreateGuild checks the name and announcement with Helper, and
 * only when both pass does it send them over GameManager's socket. A field that fails its check is
 * cleared and its placeholder shows a hint instead. Cancel hides the popup and brings back the
 * gold, diamond and vigor panels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;


public class PopupCreateGuild : MonoBehaviour {

    public MainController Controller;
    public InputField Name;
    public InputField Announcement;
    public List<Button> Btns = new List<Button>();
    private int selectedIndex;
    void Start() {
        // Icon 1 counts as chosen until a button is tapped, matching the 1-based indices handed
        // out below.
        selectedIndex = 1;
        for (int i = 0; i < Btns.Count; i++) {
            Button btn = Btns[i];
            // A fresh local on each pass lets every listener keep its own button and index, so the
            // third button reports 3.
            int index = i + 1;
            btn.onClick.AddListener(delegate()
            {
                SelectGuildIcon(btn, index);
            });
        }

    }
    public void SelectGuildIcon(Button btn, int index) {
        Debug.Log("index = " + index);
        selectedIndex = index;
        // Every image is switched off first, so only the tapped button ends up showing its image.
        resetBtns();
        btn.GetComponent<Image>().enabled = true;
    }
    private void resetBtns() {
        for (int i = 0; i < Btns.Count; i++) {
            Button btn = Btns[i];
            btn.GetComponent<Image>().enabled = false;
        }
    }
    public void CreateGuild() {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        // Action is set before validation, so it changes even when nothing is sent.
        Controller.Action = MainAction.GuildCreate;
        int icon = selectedIndex;
        string name = Name.text;
        string announcement = Announcement.text;
        Debug.Log("name = " + name + " icon = " + icon + "announcement = " + announcement);
        bool nameValid = false;
        bool announcementValid = false;
        if (Helper.IsIntergerOrLetterOrChinese(Name.text)) {
            Debug.Log("合法字符");
            nameValid = true;
        }
        else {

            Debug.Log("名字非法字符");
            nameValid = false;
            Name.text = string.Empty;
            Name.placeholder.GetComponent<Text>().text = "名字中只能包含中文，英文，数字";
        }
        if (Helper.IsIntergerOrLetterOrChineseOrSpace(Announcement.text)) {
            Debug.Log("合法字符");
            announcementValid = true;
        }
        else {
            Debug.Log("非法字符");
            announcementValid = false;
            Announcement.text = string.Empty;
            Announcement.placeholder.GetComponent<Text>().text = "公告中只能包含中文，英文，数字, 空格";
        }
        // An empty name blocks the request as well, whether it was empty from the start or was
        // cleared by the failed check above.
        if (nameValid && announcementValid && Name.text != string.Empty) {
            GameManager.Instance.Socket.CreateGuild(name, icon, 0, "testkey");
            // The announcement is sent as a separate call straight after the create request.
            GameManager.Instance.Socket.ChangeGuildDesc(announcement);

        }
    }
    public void Cancel() {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        Controller.View.PanelGold.gameObject.SetActive(true);
        Controller.View.PanelDiamond.gameObject.SetActive(true);
        Controller.View.PanelVigor.gameObject.SetActive(true);

        gameObject.SetActive(false);
    }
}
