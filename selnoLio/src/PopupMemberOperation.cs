/*
 * Builds the action menu for one guild member. LoadData removes the previous buttons and then
 * clones MemberOpBtn under Groups once for each action tied to the given role: three for the CEO
 * value, two for DeputyCEO, one for Member and none for any other value. Each clone's click calls
 * a MainController method with the member id passed in, and Btns collects the new buttons. Update
 * hides the menu when a press or touch begins outside its own rectangle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupMemberOperation : MonoBehaviour {
    public Text Name;
    public RectTransform Groups;
    public GameObject MemberOpBtn;
    public List<Button> Btns = new List<Button>();

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old children are still under Groups
    /// while the new ones are added.
    /// </summary>
    private void clear() {
        Btns.Clear();

        foreach(Transform child in Groups){
            Destroy(child.gameObject);
        }

    }

    public void LoadData(int id, int role, MainController Controller) {
        clear();
        Debug.Log("UserId is" + GameManager.Instance.Data.UserData.ID);
        Debug.Log("id is" + id + "role is" +role);
        if (role == (int)Def.GuildPower.CEO) {
            // Every button follows the same steps. It is cloned, parented without keeping its
            // world position so the layout places it, labelled through child 0, bound to one
            // action and recorded in Btns.
            GameObject go = Instantiate(MemberOpBtn, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.SetParent(Groups.transform, false);
            go.transform.GetChild(0).GetComponent<Text>().text = "代替我成为团长";
            go.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            go.transform.GetComponent<Button>().onClick.AddListener(delegate()
            {
                // The delegate captures id and Controller, so each button acts on the member it
                // was built for.
                Controller.ReplaceAsLeader(id);
            });

            Btns.Add(go.transform.GetComponent<Button>());

            GameObject go2 = Instantiate(MemberOpBtn, Vector3.zero, Quaternion.identity) as GameObject;
            go2.transform.SetParent(Groups.transform, false);
            go2.transform.GetChild(0).GetComponent<Text>().text = "踢出";
            go2.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            go2.transform.GetComponent<Button>().onClick.AddListener(delegate()
            {
                Controller.KickMember(id);
            });

            Btns.Add(go2.transform.GetComponent<Button>());

            GameObject go3 = Instantiate(MemberOpBtn, Vector3.zero, Quaternion.identity) as GameObject;
            go3.transform.SetParent(Groups.transform, false);
            go3.transform.GetChild(0).GetComponent<Text>().text = "降职";
            go3.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            go3.transform.GetComponent<Button>().onClick.AddListener(delegate()
            {
                Controller.Demotion(id);
            });

            Btns.Add(go3.transform.GetComponent<Button>());

        } else if (role == (int)Def.GuildPower.DeputyCEO) {
            GameObject go2 = Instantiate(MemberOpBtn, Vector3.zero, Quaternion.identity) as GameObject;
            go2.transform.SetParent(Groups.transform, false);
            go2.transform.GetChild(0).GetComponent<Text>().text = "踢出";
            go2.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            go2.transform.GetComponent<Button>().onClick.AddListener(delegate()
            {
                Controller.KickMember(id);
            });

            Btns.Add(go2.transform.GetComponent<Button>());

            GameObject go4 = Instantiate(MemberOpBtn, Vector3.zero, Quaternion.identity) as GameObject;
            go4.transform.SetParent(Groups.transform, false);
            go4.transform.GetChild(0).GetComponent<Text>().text = "升职";
            go4.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            go4.transform.GetComponent<Button>().onClick.AddListener(delegate()
            {
                Controller.Promotion(id);
            });

            Btns.Add(go4.transform.GetComponent<Button>());
        } else if (role == (int)Def.GuildPower.Member) {
            GameObject go2 = Instantiate(MemberOpBtn, Vector3.zero, Quaternion.identity) as GameObject;
            go2.transform.SetParent(Groups.transform, false);
            go2.transform.GetChild(0).GetComponent<Text>().text = "踢出";
            go2.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            go2.transform.GetComponent<Button>().onClick.AddListener(delegate()
            {
                Controller.KickMember(id);
            });

            Btns.Add(go2.transform.GetComponent<Button>());
        }
    }

    void Update() {

        // This fires on the frame a left mouse press or the first touch begins.
        if(Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)){
            // A null camera tests the rectangle in plain screen coordinates, as for an overlay
            // canvas. The point tested is the mouse position, even on the touch path.
            if(RectTransformUtility.RectangleContainsScreenPoint(gameObject.GetComponent<RectTransform>(), Input.mousePosition, null)){
                Debug.Log("当前触摸在UI上");
            }else{
                Debug.Log("当前没有触摸在UI上");
                if(gameObject.activeInHierarchy){
                    gameObject.SetActive(false);
                }
               
            }
        }
    }

}
