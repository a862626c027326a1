/*
 * Lets the player pick a new guild icon. Each button stores its 1-based index in icon.
 * ConfirmGuildIcon then sends the change with the current guild name, updates the icon shown by
 * PopupEditGuild and hides itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class PopupGuildIcon : MonoBehaviour {

    public MainController Controller;
    public List<Button> Btns = new List<Button>();
    /// <summary>
    /// Stays 0 until an icon is tapped, and ConfirmGuildIcon then sends nothing.
    /// </summary>
    private int icon;

    void Start() {
        for (int i = 0; i < Btns.Count; i++) {
            Button btn = Btns[i];
            // A copy is made on each pass so every listener keeps its own index; the first button
            // selects 1.
            int index = i + 1;
            btn.onClick.AddListener(delegate()
            {
                SelectGuildIcon(index);
            });
        }

    }
    public void Show() {
        gameObject.SetActive(true);

        transform.GetChild(0).position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0);
        transform.GetChild(0).DOMoveY(Screen.height * 0.5f, 0.5f)
            .SetEase(Ease.OutBack);
    }

    public void SelectGuildIcon(int index) {
        icon = index;
    }
    public void ConfirmGuildIcon() {
        GuildData data = Controller.Model.UserGuild;
        // Picking the icon the guild already has sends nothing, just as no selection does.
        if (icon != 0 && icon != data.Icon) {
            Debug.Log("icon = " + icon);
            GameManager.Instance.Socket.ChangeGuildInfo(data.Name, icon, 0);
            Controller.View.PopupEditGuild.GetComponent<PopupEditGuild>().ChangeIcon(icon);
        }
        // The popup hides whether or not anything was sent.
        gameObject.SetActive(false);
    }
}
