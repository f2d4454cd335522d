/*
 * Handles a click that places a bookmark. If the character has no bookmarks left, it shows a popup
 * saying so. Otherwise it announces the bookmark slide-in, records a bookmark at the current
 * section's display ID, and shows a confirmation popup a moment later. Both popups use the shared
 * popup panel with one button wired to "nop" on this object.
 */
using UnityEngine;

public class BBAddBookmarkAction : MonoBehaviour {

	void OnClick () {
		
		if(!BBGameController.instance.character.hasBookmarks())
		{
			showNoBookmarksPopup();
			
			return;
		}
		
		// The slide-in notification is posted before the bookmark is saved. Both happen in the
		// same call.
		BBNotificationServer.instance.postNotification("BBSlideInBookmark");
		
		BBGameController.instance.saveGameController.useNextBookmarkForCharacter(BBGameController.instance.character,BBGameController.instance.section.displayID);
		
		// Invoke calls showPopup by name 0.7 seconds later, so renaming showPopup breaks the
		// confirmation without a compile error.
		Invoke("showPopup",0.7f);
	}
	
	public void showPopup()
	{
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("bookmark placed"));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("bookmark placed ok"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0,"nop",gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}
	
	public void showNoBookmarksPopup()
	{
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("bookmarks empty"));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		
		// The empty-bookmarks popup reuses the "bookmark placed ok" label for its single button.
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("bookmark placed ok"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0,"nop",gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}
}
