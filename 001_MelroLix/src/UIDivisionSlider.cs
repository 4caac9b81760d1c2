/*
 * Keeps a slider and a row of toggles in step: the first toggle that is on sets the slider, and
 * the slider position picks and turns on the nearest toggle. Toggle i of n stands for i/(n-1),
 * except the two end toggles, which use firstValue and endValue.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDivisionSlider : MonoBehaviour {
	public UISlider slider;
	private List<EventDelegate> onChange = new List<EventDelegate>();
	public List<UIToggle> list = new List<UIToggle>();
	public float firstValue;
	public float endValue = 1f;
	/// <summary>
	/// True only while ChangeSliderValue writes an end value, so ChangeToggleValue skips that
	/// write.
	/// </summary>
	private bool isCompulsoryPosition;
	
	// Use this for initialization
	void Start () {
		EventDelegate.Add (onChange, ChangeSliderValue);
		EventDelegate.Add (onChange, ChangeToggleValue);
	}

	public void ChangeSliderValue () {
		if (list.Count > 0 && slider != null) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i] != null && list[i].value) {
					if (i == 0 || i == list.Count - 1) { //左右两端
						isCompulsoryPosition = true;
						slider.value = i == 0 ? firstValue : endValue;
						isCompulsoryPosition = false;
					}
					else if (slider.value != ((float)i) / (list.Count - 1)){ //中间
						slider.value = ((float)i) / (list.Count - 1);
					}
					break;
				}
			}
		}
	}

	public void ChangeToggleValue () {
		if (list.Count > 0 && slider != null && !isCompulsoryPosition) {
			int index = GetIndexActivity (slider.value);

			if (index == 0 || index == list.Count - 1) {
				slider.value = index == 0 ? firstValue : endValue;
			}

			if (!list[index].value) {
				list[index].value = true;
			}
		}
	}

	/// <summary>
	/// Picks the nearest step. With 5 toggles halfStep is 1/8, so sliderValue = 0.3 falls below
	/// 3/8, giving index 1.
	/// </summary>
	private int GetIndexActivity (float sliderValue) {
		int index = 0;
		// With one toggle this float division by zero gives infinity, so index 0 is picked
		// whatever the slider value.
		float halfStep = 1f / (list.Count * 2 - 2);
		for (int i = 0; i < list.Count; i++) {
			if((i * 2 + 1) * halfStep >= sliderValue){
				index = i;
				break;
			}
		}
		return index;
	}
}
