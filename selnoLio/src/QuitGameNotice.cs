using UnityEngine;

public class QuitGameNotice : MonoBehaviour {

    public void onConfirm()
    {
        // Broadcasts an empty event name, so only listeners registered under that exact name
        // react.
        Messenger.Broadcast(string.Empty);
    }
    public void onCancel()
    {
        gameObject.SetActive(false);
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
