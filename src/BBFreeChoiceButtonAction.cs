/*
 * Turns on free-read mode. The first use shows an explanation popup whose single button activates
 * it. Later uses, remembered in PlayerPrefs, activate it at once by adding freeReadModeActive =
 * YES as a temporary config entry and posting BBUpdateFont.
 */
using UnityEngine;
using System.Collections;

public class BBFreeChoiceButtonAction : MonoBehaviour
{	
	// --------------------------------------------------------------------------------	
	private void doTouchUp()
	{
		// A stored value of 1 means the explanation has already been shown, so the popup is
		// skipped.
		if(PlayerPrefs.GetInt("BBHasSeenFreeChoicePopup", 0) == 1)
		{
			activateFreeChoice();
			return;
		}
		
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("free choice popup"));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("free choice yes"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "activateFreeChoice", this.gameObject);

		BBUIPopupPanel.sharedPopupPanel.showPopup();
		
		// The flag is saved when the popup is shown, not when its button is pressed.
		PlayerPrefs.SetInt("BBHasSeenFreeChoicePopup", 1);
	}
	
	public void activateFreeChoice()
	{
		// toggle it on
		Hashtable tmpConfig = new Hashtable();
		tmpConfig["freeReadModeActive"] = "YES";
		
		BBConfigManager.instance.addTempConfigEntries(tmpConfig);
		
		// notify anyone who cares the font needs updating
		BBNotificationServer.instance.postNotification("BBUpdateFont");
	}
}
