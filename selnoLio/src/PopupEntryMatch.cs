/*
 * Shows the match entry popup and listens for the entry result messages. On success it swaps the
 * phone input for the success text; on failure it puts the message into TipText.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupEntryMatch : MonoBehaviour {
    public MainController Controller;
    public InputField PhoneNumberInput;
    public Text SuccessText;
    public Text TipText;

	// Use this for initialization
	void Start () {
        // Start runs only once the object is first active, so the listeners exist only from then
        // on.
        Messenger.AddListener("EntryMatchSuccess", onEntryMatchSuccess);
        Messenger.AddListener<string>("EntryMatchFailed", onEntryMatchFailed);
	}

    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
    public void onEntryMatchSuccess()
    {
        PhoneNumberInput.gameObject.SetActive(false);
        SuccessText.gameObject.SetActive(true);
    }
    public void onEntryMatchFailed(string message)
    {
        TipText.text = message;
    }

}
