/*
 * Destroys its own GameObject when the attached Spine skeleton fires the FRAME_SKILL_END event.
 * Start subscribes the handler to the skeleton's animation state events.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class DestroyEffect : MonoBehaviour {

	public SkeletonAnimation Skeleton;

	void Start () {
		Skeleton.state.Event+= new Spine.AnimationState.EventDelegate (handleFrameEvent);
	}

	private void handleFrameEvent (Spine.AnimationState state,int trackIndex, Spine.Event e) {
		// Every other Spine event name is ignored, so the object stays alive until this event
		// fires.
		if (e.Data.Name == "FRAME_SKILL_END") {
			Debug.Log ("FRAME_SKILL_END");
			GameObject.Destroy (gameObject);
		}
	}
}
