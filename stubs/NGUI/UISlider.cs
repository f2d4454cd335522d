// Stand-in for the UI toolkit (NGUI): a slider whose value runs from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public float sliderValue = 1;
	/// How many screen pixels a drag crosses from 0 to 1.
	const float fullSize = 200;
	float reportedValue = float.NaN;

	/// Clamps the value and, when it differs from the last one reported, sends
	/// OnSliderChange(value) to the slider's object.
	public void ForceUpdate()
	{
		sliderValue = Mathf.Clamp01(sliderValue);
		if(sliderValue == reportedValue)
		{
			return;
		}
		reportedValue = sliderValue;
		gameObject.SendMessage("OnSliderChange", sliderValue, SendMessageOptions.DontRequireReceiver);
	}

	/// A drag moves the value along with the touch.
	void OnDrag(Vector2 delta)
	{
		sliderValue += delta.x / fullSize;
		ForceUpdate();
	}
}
