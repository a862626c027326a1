/*
 * Shows a row of combo markers. Start hides every entry in Combos, SetCombo(0) hides them all
 * again, and SetCombo(n) switches on the first n.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combo : MonoBehaviour {
	public List<GameObject> Combos;

	// Use this for initialization
	void Start () {
		for (int i = 0; i < Combos.Count; i++) {
			Combos[i].gameObject.SetActive(false);
		}
	}

	public void SetCombo(int count){
		if (count == 0) {
			for(int i = 0 ; i < Combos.Count ; i ++){
				Combos[i].gameObject.SetActive(false);
			}
			return;
		} else {
			// Only turns markers on, so entries at index count and above keep their current state.
			// count must not exceed Combos.Count or the index throws.
			for (int i = 0; i < count; i ++) {
				Combos [i].gameObject.SetActive (true);
			}
			return ;
		}
	}
}
