/*
 * Slides the tweet button on iOS only. On the last page of a section that has a tweet, it moves in
 * by movementDistance. On any page-button hide, show or toggle notification, it moves back to its
 * start position. isOutOfView tracks which side it is on so each move happens only once.
 */
using UnityEngine;

public class BBTwitterButtonToggler : MonoBehaviour
{
	// --------------------------------------------------------------------------------
	private Vector3 startingPosition;
	
	/// <summary>
	/// The button starts out of view, so the first BBLastPageInSectionReached slides it in.
	/// </summary>
	private bool isOutOfView = true;
	
	public Vector3 movementDistance = Vector3.zero;
	
	public float duration = 0.35f;
	
	// --------------------------------------------------------------------------------
	private void Start()
	{		
		// twitter only on iOS
        if(Application.platform != RuntimePlatform.IPhonePlayer)
        {
            // On other platforms no observers are added, so none of the handlers below are called
            // by notifications.
            return;
        }

		startingPosition = this.gameObject.transform.localPosition;
		
		// add the observer
		BBNotificationServer.instance.addObserver(this.gameObject, "BBLastPageInSectionReached");
		BBNotificationServer.instance.addObserver(this.gameObject, "BBHidePageButtons");
		BBNotificationServer.instance.addObserver(this.gameObject, "BBShowPageButtons");	
		BBNotificationServer.instance.addObserver(this.gameObject, "BBTogglePageButtons");
	}
	
	public void BBTogglePageButtons()
	{
		// Show and toggle both hide the button. It comes back only on the next last-page
		// notification.
		BBHidePageButtons();
	}
	
	public void BBShowPageButtons()
	{
		BBHidePageButtons();
	}
	
	public void BBLastPageInSectionReached()
	{
		if(!BBGameController.instance.section.hasTweet) { return; }
		
		// Sliding in only when out of view stops a repeated last-page notification from moving it
		// twice.
		if(isOutOfView)
		{
			slideIn();
			isOutOfView = !isOutOfView;
		}
	}
	
	public void BBHidePageButtons()
	{
		if(isOutOfView) { return; }
		
		slideOut();
		isOutOfView = !isOutOfView;
	}
	
	// --------------------------------------------------------------------------------
	public void slideOut()
	{
		gameObject.transform.localPositionTo(duration, startingPosition);
	}
	
	public void slideIn()
	{
        if(Application.platform == RuntimePlatform.Android)
        {
            return;
        }
        
		Vector3 newPosition = startingPosition;
		newPosition += movementDistance;
		
		gameObject.transform.localPositionTo(duration, newPosition);
	}
}
