using UnityEngine;

public class BBStandaloneButton : MonoBehaviour
{
	// Gets the intended camera and culling mask
	public Camera raycastCamera;
	public LayerMask cullingMask;
	RaycastHit hit = new RaycastHit();
	
	
	//handles Input detection and relaying. For the desktop version
	public void Update ()
	{
		// Only single-finger taps count; the mouse release the engine reports for the same touch
		// is left to this branch.
		if (Input.touchCount==1){
			//Touch cast
			if(Input.GetTouch(0).phase==TouchPhase.Ended){
				if(Physics.Raycast(raycastCamera.ScreenPointToRay(Input.GetTouch(0).position), out hit, float.PositiveInfinity, cullingMask.value)){
					didHit(hit.transform.gameObject);
				}
			}
		}
		// A press on this object is relayed as doTouchDown (BBMoveOnPress, BBNotificationAction).
		if (Input.GetMouseButtonDown(0)) 
		{
			if (Physics.Raycast(raycastCamera.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, cullingMask.value) && hit.transform.gameObject == gameObject) 
			{
				gameObject.SendMessage("doTouchDown", SendMessageOptions.DontRequireReceiver);
			}
		}
		if (Input.GetMouseButtonUp(0) && Input.touchCount == 0) 
		{
			//Mouse cast
			if( Physics.Raycast (raycastCamera.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, cullingMask.value)) 
			{
				didHit(hit.transform.gameObject);
			}
		}
	}
		
	/// <summary>
	/// Every button runs its own raycast, so each one ignores hits meant for other objects.
	/// </summary>
	public void didHit(GameObject hitObject){
		// Do nothing if this is not the object being hit
		if (hitObject != gameObject) return;
		// If it is, call behaviors taht respond to "doTouchUp()"
		gameObject.SendMessage("doTouchUp", SendMessageOptions.DontRequireReceiver);
	
	} // end did hit	
		
} // end class
