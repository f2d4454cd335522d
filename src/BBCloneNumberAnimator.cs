/*
 * Counts a label from its current number to a new one over time, and when a falling count reaches
 * zero it shows a spatter sprite and posts a combat hit sound once.
 */
using UnityEngine;

public class BBCloneNumberAnimator : MonoBehaviour
{
	public UILabel label;
	public UISprite spatter;
	public int currentValue;
	public int destinationValue;
	public float time = 1;
	
	void Start()
	{
		if(label == null)
		{
			label = GetComponent<UILabel>();
		}
	}
	
	public void reset()
	{
		spatter.gameObject.SetActive(false);
		currentValue = 0;
	}
	
	public void moveToValue(int newValue)
	{
		Debug.Log("move to " + newValue);
		destinationValue = newValue;
		
		
		bool dying = false;
		
		// Only a drop can trigger the zero clamp; e.g. 5 to -3 shows 5, 4 and so on down to 1,
		// then holds at 0 with the spatter shown.
		if(destinationValue < currentValue)
		{
			dying = true;
		}
		
		int nowValue = currentValue;
		
		bool didPlay = false;
		
		BBAnimationHelper.lerpMe(this,time, delegate(float lerpValue) {
			nowValue = (int)Mathf.Lerp(currentValue, destinationValue, lerpValue);
			
			if(dying && nowValue <= 0)
			{
				spatter.gameObject.SetActive(true);
				nowValue = 0;
				
				if(!didPlay){
					BBNotificationServer.instance.postNotification("BBPlayCombatHit");
					didPlay = true;
				}
			}
			
			label.text = "" + nowValue;
			
		}, delegate() {
			// currentValue changes only when the lerp ends, so after the 5 to -3 case it becomes
			// -3 while the label still reads 0.
			currentValue = newValue;
		});
	}		
}
