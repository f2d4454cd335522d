/*
 * Posts the configured notification on touch. By default it posts 0.1 s after release. With
 * notifyOnDown set, it posts immediately on press.
 */
using UnityEngine;

public class BBNotificationAction : MonoBehaviour
{	
	// --------------------------------------------------------------------------------
	public bool notifyOnDown = false;
	
	public string notification = "BBToggleMute";
	
	
	// --------------------------------------------------------------------------------
	private void doTouchUp()
	{
		// Each handler returns early in the mode it does not serve, so one touch posts only once.
		if(notifyOnDown) { return; }
		
		this.Invoke("doNotify", 0.1f);
	}
	
	private void doTouchDown()
	{
		if(!notifyOnDown) { return; }
		
		doNotify();
	}
	
	private void doNotify()
	{
		BBNotificationServer.instance.postNotification(notification);
	}
}
