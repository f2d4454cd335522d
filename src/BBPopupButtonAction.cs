/*
 * Forwards a touch-up to popupDelegate as pressedMessage with buttonTag, so one receiver can tell
 * buttons apart by tag. With no delegate nothing happens.
 */
using UnityEngine;

public class BBPopupButtonAction : MonoBehaviour {

	public GameObject popupDelegate;
	
	public int buttonTag;
	public string pressedMessage = "buttonPressed";

	void doTouchUp () {
	
		if(popupDelegate == null)
		{
			return;
		}
		
		popupDelegate.SendMessage(pressedMessage,buttonTag, SendMessageOptions.DontRequireReceiver);
		
	}
}
