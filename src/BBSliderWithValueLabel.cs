/*
 * Maps a UISlider's 0–1 position onto the range min to max, shows the result on valueLabel, and
 * sends sliderValueDidChange with the value to this object.
 */
using UnityEngine;

public class BBSliderWithValueLabel : MonoBehaviour {
	
	public float sliderValue;
	public UILabel valueLabel;
	
	public float min = 1;
	public float max =50;
	
	public UISlider slider;
	public bool hot = false;
	
	// Use this for initialization
	void Start () {
	
		slider = GetComponent<UISlider>();
	}
	
	public void setInitialSliderValue(float rawValue)
	{
		// Inverse of OnSliderChange. With min 1 and max 50, a raw value of 25.5 gives 24.5 / 49 =
		// 0.5. If min equals max, the division is by zero.
		float range = max - min;
		float rawCurrent = rawValue - min;
		
		float sliderVal = rawCurrent / range;
		
		slider.sliderValue = sliderVal;
		slider.ForceUpdate();
		
		OnSliderChange(sliderVal);
		
		// Slider changes are ignored until hot is set here; the second ForceUpdate runs with hot
		// already true.
		hot = true;
		slider.ForceUpdate();
	}

	void OnSliderChange (float rawValue) {
		
		if(!hot)
		{
			return;
		}
		
		// Example with min 1, max 50: a position of 0.5 gives 1 + 49 × 0.5 = 25.5.
		float range = max - min;
		range *= rawValue;
		
		sliderValue = min + range;
		
		valueLabel.text = "" + sliderValue;
		
		gameObject.SendMessage("sliderValueDidChange", sliderValue, SendMessageOptions.DontRequireReceiver);
	}
	public virtual void sliderValueDidChange()
	{
		
	}
}
