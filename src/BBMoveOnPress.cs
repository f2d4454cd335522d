/*
 * Slides the object by movementVector while it is pressed and back when released or cancelled.
 * Both tweens take movementTime.
 */
using UnityEngine;

public class BBMoveOnPress : MonoBehaviour
{	
	// --------------------------------------------------------------------------------
	public Vector3 movementVector;
	
	public float movementTime = 0.35f;
	
	private Vector3 startPosition;
	private Vector3 endPosition;
	
	
	// --------------------------------------------------------------------------------
	private void Start()
	{
		// Both ends are fixed in Start from the local position at that time. Moving the object
		// later does not update them.
		startPosition = this.gameObject.transform.localPosition;
		endPosition = startPosition + movementVector;
	}

	private void doTouchDown()
	{
		transform.localPositionTo(movementTime, endPosition);		
	}

	private void doTouchUp()
	{
		transform.localPositionTo(movementTime, startPosition);
	}
	
	private void doTouchCancel()
	{
		// A cancelled touch returns the object exactly as a release does.
		doTouchUp();
	}
}
