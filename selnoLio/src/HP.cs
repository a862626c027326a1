/*
 * Tracks a health value and mirrors it on a Slider in the 0 to 1 range. SetHP must be called first
 * to set the maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class HP : MonoBehaviour {
	
	public Slider Slider;
	
	private double maxHP;
	private double curHP;
	
	private void Start(){
	}
	
	public void SetHP(double count) {
		Slider.value = 1.0f;
		maxHP = count;
		curHP = maxHP;
	}
	
	public void AddHP(double count) {
		curHP += count;
		Debug.Log("curHP = " + curHP);
		if (curHP >= maxHP) {
			curHP = maxHP;
			Slider.value = 1.0f;
		}
		else {
			// The slider moves by the change as a fraction of the maximum. For example, 20 on a
			// maximum of 200 adds 0.1.
			double percentage = count / maxHP;
			Slider.value += (float)percentage;
		}
	}
	
	public void SubHP(double count) {
		curHP -= count;
		
		if (curHP <= 0) {
			curHP = 0;
			Slider.value = 0.0f;
		}
		else {
			double percentage = count / maxHP;
			Slider.value -= (float)percentage;
		}
	}
}
