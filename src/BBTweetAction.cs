/*
 * Handles the tweet button. A section with tweet text gets a one-button popup saying the service
 * is unavailable. A section without it gets nothing.
 */
using UnityEngine;

public class BBTweetAction : MonoBehaviour
{
	// --------------------------------------------------------------------------------
	// --------------------------------------------------------------------------------
	private void OnClick()
	{	
		string tweetContent = BBGameController.instance.section.tweetContent;
		
		// A null or empty tweetContent ends the click with no popup.
		if(tweetContent == null || tweetContent.Length < 1) { return; }
		showNoTwitterPopup(); // no social service here
	}
	
	public void showNoTwitterPopup()
	{
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("twitter unavailable alert"));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("twitter alert ok"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "nop", this.gameObject);
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}
}
