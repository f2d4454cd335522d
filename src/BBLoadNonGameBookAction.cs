/*
 * Opens a book flagged as non-game. The book is chosen by bookName if that name is set, otherwise
 * by the config string under bookKey. It then loads the character, jumps to section 1 and loads
 * the "GamePage" scene.
 */
using UnityEngine;

public class BBLoadNonGameBookAction : MonoBehaviour {

	public string bookKey = "rules";
	public string bookName = string.Empty;
	
	void doTouchUp()
	{
		BBBook newBook;
		
		// A name of one character counts as unset. For example, "A" falls back to bookKey.
		if(bookName.Length > 1)
		{
			newBook = BBGameController.bookWithName(bookName);
		}
		else
		{
			newBook = BBGameController.bookWithName(BBConfigManager.instance.stringForKey(bookKey));
		}
		
		BBGameController.instance.book = newBook;
		BBGameController.instance.nonGameBook = true;
		
		BBGameController.instance.loadCharacter();
		BBGameController.instance.changeSection(1);
		
		// Controller state is changed before the loader is looked up, so a missing loader leaves
		// the new book selected but no scene change.
		BBSceneLoadController loader = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		if(!loader)
		{
			print("CANNOT FIND SCENE LOADER!!");
			
			return;
		}
		loader.loadLevelInBackground("GamePage");
	}
}
