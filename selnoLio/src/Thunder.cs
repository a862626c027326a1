/*
 * Broadcasts ThunderStrike and ThunderFinish through Messenger, and OnFinish also destroys the
 * object.
 */
using UnityEngine;

public class Thunder : MonoBehaviour {
	public void OnFinish(){
		Messenger.Broadcast ("ThunderFinish");
		GameObject.Destroy (this.gameObject);
	}

	public void OnStrike(){
		Messenger.Broadcast ("ThunderStrike");
	}
}
