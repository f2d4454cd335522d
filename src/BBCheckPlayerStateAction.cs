/*
 * Decides where a "continue" click goes, based on the saved character. It loads the main book and
 * the character first. A new player starts at the BookCover scene. A dead player gets a bookmark
 * popup if bookmarks exist, and restarts otherwise. Anyone else resumes their current section in
 * the GamePage scene. The popup buttons call back into this object's public methods by name.
 */
using UnityEngine;

public class BBCheckPlayerStateAction : MonoBehaviour
{
	// --------------------------------------------------------------------------------
	public void OnClick()
	{
		// The book and the character must be loaded before any of the checks below read character
		// state.
		BBGameController.loadMainBook();
		
		BBGameController.instance.loadCharacter();
        
        // When the config flag is set, the menu music is faded out before the game scene loads.
        if(BBConfigManager.instance.boolForKey("backgroundMusicOnlyInMenu"))
        {
            // turn the music off
            BBNotificationServer.instance.postNotification("BBCrossfadeToNothing");
        }

        // if the character has never been saved, just start from the top
		if(BBGameController.instance.character.isNewPlayer()) { restartBook(); return; }
		
		// if the character is dead, offer the bookmark popup
		if(BBGameController.instance.deadPlayer())
		{		
			// A dead player with no bookmarks has nothing to return to, so the book restarts.
			if(BBGameController.instance.hasPlacedBookmarks())
			{
				showBookmarkPopup();
			}
			else
			{
				restartBook();
			}
			
			// This return stops a dead player from falling through to the resume path below.
			return;
		}
		
		// otherwise, continue from where they left off
		BBGameController.instance.loadCurrentCharacterSection();
		showCharacter();
	}
	
	public void restartBook()
	{
		// jump straight to BookCover
		BBSceneLoadController loadController = GameObject.FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
        if (loadController == null)
		{
			print ("CANNOT FIND SCENE LOADER!!");
			return;
		}
		loadController.loadLevelInBackground("BookCover");
	}
	
	public void showBookmarkPopup()
	{		
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("bookmark endgame"));
		
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 2;
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("bookmark endgame goto last"));
		// Popup buttons are bound by method name to this gameObject, so gotoLastBookmark and
		// restartBook must keep those exact names.
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "gotoLastBookmark", this.gameObject);
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("bookmark endgame restart"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(1, "restartBook", this.gameObject);
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}
	
	public void gotoLastBookmark()
	{
		// Restoring the bookmark must come before loading the section, so the section read is the
		// bookmarked one.
		BBGameController.instance.loadLastBookmark();
		BBGameController.instance.loadCurrentCharacterSection();
		showCharacter();
	}
	
	private void showCharacter()
	{
		BBSceneLoadController loadController = GameObject.FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
        if (loadController == null)
		{
			print ("CANNOT FIND SCENE LOADER!!");
			return;
		}
		loadController.loadLevelInBackground("GamePage");
	}
}
