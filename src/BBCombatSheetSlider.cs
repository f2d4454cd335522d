/*
 * Slides a combat sheet panel in from its starting spot with a slight tilt and back out again,
 * shrinking it to near-zero scale once hidden so it no longer shows. Showing first restores full
 * scale and asks the delegate to refresh its display before tweening; hiding tweens back and then
 * schedules the shrink.
 */
using UnityEngine;

public class BBCombatSheetSlider : MonoBehaviour
{
	Vector3 showPosition = Vector3.zero;
	public float showPositionX;
	Vector3 parkingPosition;
	public GameObject controllerDelegate;
	public float slideInTime = 0.35f;
	public float slideOutTime = 0.2f;
	public float skewAngle = 3f;
	public float slideOffset = 65f;
	
	
	void Start()
	{
		if(controllerDelegate == null)
		{
			controllerDelegate = gameObject;
		}
		
		// The editor-placed position is the parked spot that hiding returns to.
		parkingPosition = transform.localPosition;
	}
	
	void showCombatSheet()
	{
		transform.localScale = Vector3.one;
		Vector3 newEulerAngles = transform.localEulerAngles;
		newEulerAngles.z = skewAngle;
		controllerDelegate.SendMessage("updateDisplay", SendMessageOptions.DontRequireReceiver);
		
		showPosition = Vector3.zero;
		showPosition.x = showPositionX;
		// The target is (showPositionX, -slideOffset, 0), e.g. (0, -65, 0) with the default
		// offset.
		showPosition.y -= slideOffset;
		
		// Asks the widgets below to redraw after the scale change.
		BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
		
		transform.localPositionTo(slideInTime, showPosition);
		transform.localEularAnglesTo(slideInTime, newEulerAngles);
	}
	
	void hideCombatSheet()
	{
		Vector3 newEulerAngles = transform.localEulerAngles;
		newEulerAngles.z = 0;
		
		transform.localPositionTo(slideOutTime, parkingPosition);
		transform.localEularAnglesTo(slideOutTime, newEulerAngles);
		
		// Shrinking waits for the slide-out tween to end, so the panel stays visible while it
		// moves.
		Invoke("smash", slideOutTime);
	}
	
	void smash()
	{
		transform.localScale = new Vector3(0.001f,0.001f,0.001f);
		BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
	}
}
