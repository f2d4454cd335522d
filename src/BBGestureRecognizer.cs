/*
 * Base for gesture components. It holds a target object and a message name; subclasses override
 * OnPress and OnDrag and send the message once they recognize their gesture.
 */
using UnityEngine;

public class BBGestureRecognizer : MonoBehaviour {

	public GameObject target;
	public string message = "onSwipe";
	
	// Use this for initialization
	void Start () {
		// With no target assigned, messages go to this component's own object.
		if(target == null)
		{
			target = gameObject;
		}
	}
	
	public void notifyTarget()
	{
		// DontRequireReceiver means a target without a matching method is silently skipped.
		target.SendMessage(message, SendMessageOptions.DontRequireReceiver);	
	}
	
	protected virtual void OnPress(bool isPressed)
	{
	
	}
	
	protected virtual void OnDrag(Vector2 delta)
	{
	
	}
}
