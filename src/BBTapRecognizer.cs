/*
 * Recognizes a tap. The touch position is recorded on press; on release the message is sent only
 * if the release point lies inside a normalized screen rectangle and moved no more than
 * tapMovementThreshold on each axis from the press point.
 */
using UnityEngine;

public class BBTapRecognizer : BBGestureRecognizer {
	
	/// <summary>
	/// Fractions of screen width and height from 0 to 1; the defaults cover the whole screen.
	/// </summary>
	public Vector2 normalizedMinimum = Vector2.zero;
	public Vector2 normalizedMaximum = Vector2.one;
		
	public Vector2 tapMovementThreshold = new Vector2(10, 10);
	
	Vector2 touchDownPosition;
	
	void Awake()
	{
		float maxDim = Screen.width;
		
		if(Screen.height > Screen.width)
		{
			maxDim = Screen.height;
		}
		
		if(maxDim > 1024)
		{
			// Large screens double the allowed movement to (20,20).
			tapMovementThreshold *= 2;
		}
	}
	
	protected override void OnPress(bool isPressed)
	{
		if(!isPressed)
		{
			onTouchUp();
		}
		else
		{
			onTouchDown();
		}
		
	}
	
	void onTouchUp()
	{
		Vector2 touchPosition =  UICamera.lastTouchPosition;
			
		// Example for the right third, min (0.66,0) and max (1,1) on a 1024×768 screen: x must be
		// from 675.84 to 1024.
		Vector2 maximum = new Vector2(Screen.width * normalizedMaximum.x, Screen.height * normalizedMaximum.y);
		Vector2 minimum = new Vector2(Screen.width * normalizedMinimum.x, Screen.height * normalizedMinimum.y);
			
		// The bounds are inclusive, since only positions strictly outside are rejected.
		if(touchPosition.x > maximum.x)
		{
			return;
		}
		
		if(touchPosition.y > maximum.y)
		{
			return;
		}
		
		if(touchPosition.x < minimum.x)
		{
			return;
		}
		
		if(touchPosition.y < minimum.y)
		{
			return;
		}
		
		if(Mathf.Abs(touchPosition.x - touchDownPosition.x) > tapMovementThreshold.x)
		{
			return;
		}

		if(Mathf.Abs(touchPosition.y - touchDownPosition.y) > tapMovementThreshold.y)
		{
			return;
		}
			
		// Sends the same message as notifyTarget does.
		target.SendMessage(message, SendMessageOptions.DontRequireReceiver);	
	
	}
	
	void onTouchDown()
	{
		touchDownPosition = UICamera.lastTouchPosition;
	}
}
