/*
 * Recognizes a swipe in one direction. It adds up drag deltas since the press and notifies the
 * target once travel along the chosen axis exceeds triggerDistance while drift on the other axis
 * stays under offAxisThreshold. didTrigger limits it to one notification per press.
 */
using UnityEngine;

public class BBSwipeRecognizer : BBGestureRecognizer {

	public SwipeDirection detectionDirection;
	
	public float triggerDistance = 20;
	public float offAxisThreshold = 50;
	
	Vector2 swipeDistance;
	
	public bool didTrigger;
	
	void Awake()
	{
		// Both thresholds double when the larger screen side exceeds 1024. A 2048×1536 screen gets
		// 40 and 100; a 1024×768 screen keeps 20 and 50.
		float maxDim = Screen.width;
		
		if(Screen.height > Screen.width)
		{
			maxDim = Screen.height;
		}
		
		if(maxDim > 1024)
		{
			triggerDistance *= 2;
			offAxisThreshold *= 2;
		}
	}
	
	protected override void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			// Each new press clears the previous gesture.
			didTrigger = false;
			swipeDistance = Vector2.zero;
		}
	}
	
	protected override void OnDrag(Vector2 delta)
	{
		if(didTrigger)
		{
			return;
		}
			
		// Example for SwipeLeft: deltas (-15,3) then (-10,4) sum to (-25,7). Since -25 < -20 and
		// |7| < 50, it triggers. If drift is too large it does not trigger yet, but accumulation
		// continues and can trigger later in the same drag.
		swipeDistance += delta;
		
		if(detectionDirection == SwipeDirection.SwipeUp)
		{
			if(swipeDistance.y > triggerDistance)
			{
				if(Mathf.Abs(swipeDistance.x) < offAxisThreshold)
				{	
					notifyTarget();
					didTrigger = true;
				}
			}
		}
		
		if(detectionDirection == SwipeDirection.SwipeDown)
		{
			if(swipeDistance.y < -triggerDistance)
			{
				if(Mathf.Abs(swipeDistance.x) < offAxisThreshold)
				{	
					notifyTarget();
					didTrigger = true;
				}
			}
		}
		
		if(detectionDirection == SwipeDirection.SwipeLeft)
		{
			if(swipeDistance.x < -triggerDistance)
			{
				if(Mathf.Abs(swipeDistance.y) < offAxisThreshold)
				{	
					notifyTarget();
					didTrigger = true;
				}
			}
		}
		
		if(detectionDirection == SwipeDirection.SwipeRight)
		{
			if(swipeDistance.x > triggerDistance)
			{
				if(Mathf.Abs(swipeDistance.y) < offAxisThreshold)
				{	
					notifyTarget();
					didTrigger = true;
				}
			}
		}
	}
}
