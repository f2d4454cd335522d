using UnityEngine;

/// <summary>
/// Posts the close-settings notification and, 1.1 seconds later, a drag-position reset.
/// </summary>
public class BBCloseSettingsWindowAction : MonoBehaviour
{
	// --------------------------------------------------------------------------------
	public bool closeOnClick = true;
	
	
	// --------------------------------------------------------------------------------
	private void OnClick()
	{
		if(closeOnClick)
		{
			doClose();
		}
	}
	
	public void doClose()
	{
		// send out a notification to close the window		
		BBNotificationServer.instance.postNotification("BBCloseSettingsNotification");
		
		// reset the drag position just to make sure it is in working order
		this.Invoke("notifyDragReset", 1.1f);
	}
	
	public void notifyDragReset()
	{
		BBNotificationServer.instance.postNotification("BBResetDragPositionNotification");
	}
}
