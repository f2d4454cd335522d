using UnityEngine;

/// <summary>
/// Asks every observer to hide the page buttons.
/// </summary>
public class BBHidePageButtonsAction : MonoBehaviour
{
	// --------------------------------------------------------------------------------
	private void doTouchUp()
	{		
		// all you have to do is send the notification
		BBNotificationServer.instance.postNotification("BBHidePageButtons");
	}
}
