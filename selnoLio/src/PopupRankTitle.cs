/*
 * Presents the rank title for a score. Show loads the name, icon and crown sprites that Helper
 * picks for that score from the ArenaMatch resources, hides them, and drops the panel in from
 * above. Each tween's OnComplete starts the next one in order: crown, name, icon, then both horns
 * sliding outward. Only the last step enables BtnConfirm, and Confirm hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class PopupRankTitle : MonoBehaviour {

    public Image RankTitleName;
    public Image RankTitleIcon;
    public Image RankTitleCrown;

    public Image LeftHorn;
    public Image RightHorn;
    public Button BtnConfirm;

    public void Show(int score) {
        BtnConfirm.interactable = false;
        string namePath = Helper.GetRankTitleNamePath(score);
        RankTitleName.overrideSprite = Resources.Load<Sprite>("ArenaMatch/" + namePath);
        RankTitleName.gameObject.SetActive(false);

        string titlePath = Helper.GetRankTitlePath(score);
        RankTitleIcon.overrideSprite = Resources.Load<Sprite>("ArenaMatch/" + titlePath);
        RankTitleIcon.gameObject.SetActive(false);

		string crownPath = Helper.GetRankTitleCrownPath(score);
        RankTitleCrown.overrideSprite = Resources.Load<Sprite>("ArenaMatch/" + crownPath);
        RankTitleCrown.gameObject.SetActive(false);

        gameObject.SetActive(true);
        // The start point is set from the screen size: horizontally centred and one and a half
        // screen heights up. The panel then eases down to mid-screen with an overshoot.
        transform.GetChild(0).position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0.0f);
        transform.GetChild(0).DOMoveY(Screen.height * 0.5f, 0.5f).SetEase(Ease.OutBack).OnComplete(showCrown);
    }

    private void showCrown() 
    {
        RankTitleCrown.gameObject.SetActive(true);
        // Each piece starts from the same point above the screen but ends at its own local y under
        // its parent: 305 for the crown, 173 for the name and -49 for the icon.
        RankTitleCrown.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0.0f);
        RankTitleCrown.transform.DOLocalMoveY(305.0f, 0.5f).SetEase(Ease.OutBack).OnComplete(showTitle);
    }

    private void showTitle()
    {
        RankTitleName.gameObject.SetActive(true);
        RankTitleName.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0.0f);
        RankTitleName.transform.DOLocalMoveY(173f, 0.5f).SetEase(Ease.OutBack).OnComplete(showIcon);
    }

    private void showIcon() {
        RankTitleIcon.gameObject.SetActive(true);
        RankTitleIcon.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0.0f);
        RankTitleIcon.transform.DOLocalMoveY(-49f, 0.5f).SetEase(Ease.OutBack).OnComplete(showHorn);
    }

    private void showHorn() 
    {
        LeftHorn.transform.DOLocalMoveX(-386f, 0.5f);
        RightHorn.transform.DOLocalMoveX(386f, 0.5f).OnComplete(end);
    }

    private void end()
    {
        BtnConfirm.interactable = true;
    }

    public void Confirm()
    {
        gameObject.SetActive(false);
    }

}
