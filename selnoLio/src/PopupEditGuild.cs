/*
 * Shows the player's current guild for viewing and editing. LoadData copies
 * Controller.Model.UserGuild into the fields, loads the icon sprite, decides whether the dismiss
 * button shows, and then slides the panel in. The name and announcement fields start locked and
 * accept input only after EnableEditName or EnableEditAnnouncement. ChangeName and
 * EditAnnouncement then compare the text against the loaded data, check its characters with Helper
 * and send the change over the socket. Icon edits go through PopupGuildIcon, which calls
 * ChangeIcon here to swap the shown sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class PopupEditGuild : MonoBehaviour {

    public MainController Controller;
    public InputField Name;
    public InputField Annoucement;
    public Image Icon;
    public Button BtnDismissGuild;
    private GuildData data;

    public void Start() {
        Name.interactable = false;
        Annoucement.interactable = false;
    }
    public void Show() {
        Controller.View.PanelVigor.gameObject.SetActive(false);
        Controller.View.PanelGold.gameObject.SetActive(false);
        Controller.View.PanelDiamond.gameObject.SetActive(false);
        gameObject.SetActive(true);

        // The panel starts half a screen above the top and drops to the centre over 0.5 s. OutBack
        // overshoots slightly before it settles.
        transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0);
        transform.DOMoveY(Screen.height * 0.5f, 0.5f)
            .SetEase(Ease.OutBack);
    }
    public void LoadData(int id) {
        data = Controller.Model.UserGuild;
        Name.text = data.Name;
        Annoucement.text = data.Desc;
        string str = "GuildIcon/" + data.Icon;
        Debug.Log("str = " + str);
        Sprite sp = Resources.Load<Sprite>(str);
        // A missing sprite leaves the previous icon in place.
        if(sp){
            Icon.sprite = Resources.Load<Sprite>(str);
        }

        int userId = GameManager.Instance.Data.UserData.ID;
        int guildId = GameManager.Instance.Data.UserData.GuildID;
        Debug.Log("guild = " + guildId);
        // The dismiss button is set only when the player has a guild whose id equals the cached
        // guild id. Otherwise it keeps whatever state it had before.
        if(guildId > 0){
            Debug.Log("Controller.Model.CacheGuildID = " + Controller.Model.CacheGuildID);
            if(guildId == Controller.Model.CacheGuildID){
                int power = Controller.Model.UserGuildMembers[userId].Power;
                Debug.Log("power = " + power);
                // Only the CEO power value shows the dismiss button.
                if( power == (int)Def.GuildPower.CEO){
                    Debug.Log("CEO");
                    BtnDismissGuild.gameObject.SetActive(true);
                }else{
                    Debug.Log("OTHER");
                    BtnDismissGuild.gameObject.SetActive(false);
                }
            }
        }
        Show();
    }
    public void EnableEditAnnouncement() {
        Annoucement.interactable = true;
    }
    public void EditAnnouncement() {
        // Clearing the placeholder first drops any hint left from an earlier attempt.
        Annoucement.placeholder.GetComponent<Text>().text = string.Empty;
        // data.Desc is the text captured in LoadData. Submitting that same text clears the field
        // and shows a hint instead of sending.
        if (data.Desc != Annoucement.text) {
            if (Helper.IsIntergerOrLetterOrChineseOrSpace(Annoucement.text)) {
                Debug.Log("Annoucement.text = " + Annoucement.text);
                GameManager.Instance.Socket.ChangeGuildDesc(Annoucement.text);
            } else {
                Debug.Log("非法字符");
                Annoucement.text = string.Empty;
                Annoucement.placeholder.GetComponent<Text>().text = "公告中只能包含中文，英文，数字, 空格";
            }
        } else {
            Annoucement.text = string.Empty;
            Annoucement.placeholder.GetComponent<Text>().text = "不能修改为相同的公告";
        }
    }

    public void EditName() {
        // This only opens a confirmation popup about spending 20 gems. Nothing is sent here.
        Controller.View.PopupBeforeEditGuildName.GetComponent<PopupWidget>().Show("修改学团名称", "是否花费20宝石修改学团名称？");
    }
    public void EnableEditName() {
        Name.interactable = true;
    }
    public void ChangeName() {
        if (Name.text != data.Name) {
            if (Helper.IsIntergerOrLetterOrChinese(Name.text)) {
                // The new name is sent together with the current icon and 0.
                GameManager.Instance.Socket.ChangeGuildInfo(Name.text, data.Icon, 0);
            } else {
                Debug.Log("非法字符");
                Name.text = string.Empty;
                Name.placeholder.GetComponent<Text>().text = "名字中只能包含中文，英文，数字";
            }
        } else {
            Debug.Log("输入无效");
            Name.text = string.Empty;
            Name.placeholder.GetComponent<Text>().text = "不能修改为相同的名字";
        }

    }
    public void EditIcon() {
        Controller.View.PopupGuildIcon.GetComponent<PopupGuildIcon>().Show();
    }
    public void ChangeIcon(int id) {
        // Icon ids map to sprites under Resources/GuildIcon; for example, id 3 loads GuildIcon/3.
        string str = "GuildIcon/" + id;
        Debug.Log("str = " + str);
        Sprite sp = Resources.Load<Sprite>(str);
        if(sp){
            Icon.sprite = Resources.Load<Sprite>(str);
        }
    }

    public void Cancel() {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        // Restores the top panels that Show hid.
        Controller.View.PanelVigor.gameObject.SetActive(true);
        Controller.View.PanelGold.gameObject.SetActive(true);
        Controller.View.PanelDiamond.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
    void Update() {
    }
}
