/*
 * Passes a touch on to another object. On doTouchUp it sends delegateAction by name to
 * delegateObject. The target and the action can be replaced at run time unless
 * disallowDelegateChange is set.
 */
using UnityEngine;

public class BBDelegateAction : MonoBehaviour
{	
	// --------------------------------------------------------------------------------	
	public GameObject delegateObject;
	public string delegateAction;
	
	public bool disallowDelegateChange = false;
		
	// --------------------------------------------------------------------------------
	private void setButtonDelegateObject(GameObject newDelegate)
	{
		// When the flag is set, both setters do nothing.
		if(disallowDelegateChange) { return; }
		
		delegateObject = newDelegate;
	}
	
	private void setButtonDelegateAction(string newAction)
	{
		if(disallowDelegateChange) { return; }
		
		delegateAction = newAction;
	}
    
    private void doTouchUp()
    {
        // Nothing is sent unless both the target and the method name are set. The message does not
        // require a receiver.
        if(delegateObject == null || delegateAction == null) { return; }
        
        delegateObject.SendMessage(delegateAction, SendMessageOptions.DontRequireReceiver);
    }
}
