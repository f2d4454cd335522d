/*
 * Loads a book scene through the scene loader found in the scene. When a game controller exists,
 * it first picks the book named by a config key, records whether it is a game book, resets or
 * loads the character, and for non-game books jumps to section 1.
 */
using UnityEngine;

public class BBLoadBookAction : MonoBehaviour
{
	
	public string sceneToLoad;
	public string bookPrefixKey;
	public bool isGameBook;
	public bool resetCharacter;
	
	BBSceneLoadController loader;
	
	void doTouchUp()
	{
		loader = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		if(!loader)
		{
			print("CANNOT FIND SCENE LOADER!!");
			
			return;
		}
		
		// Only a null key skips loading; an empty string still goes through setBookToLoad.
		if(bookPrefixKey != null)
		{
			setBookToLoad();
		}
	}
	
	public virtual void setBookToLoad()
	{
		if(!loader)
		{
			loader = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		}
		
		if(!loader)
		{
			print("CANNOT FIND SCENE LOADER!!");
			
			return;
		}
		
		// Without a game controller the scene is loaded with no book or character setup.
		if(BBGameController.instance == null)
		{
			loader.loadLevelInBackground(sceneToLoad);
		}
		else
		{
			BBBook newBook = BBGameController.bookWithName(BBConfigManager.instance.stringForKey(bookPrefixKey));
			
			BBGameController.instance.book = newBook;
			BBGameController.instance.nonGameBook = !isGameBook;
			
			// A reset character is immediately given one "CharacterFullyCreated" item. Otherwise
			// the saved character is loaded.
			if(resetCharacter)
			{
				BBGameController.instance.resetCharacter();
				BBGameController.instance.character.pickupItemWithID("CharacterFullyCreated",1);
			}
			else
			{
				BBGameController.instance.loadCharacter();
			}
			
			
			// Non-game books start at section 1 before the scene loads; game books keep whatever
			// section the controller holds.
			if(!isGameBook)
			{
				BBGameController.instance.changeSection(1);
			}
			
			
			loader.loadLevelInBackground(sceneToLoad);
		}
	}
	
	/// <summary>
	/// Loads sceneToLoad with no book or character changes.
	/// </summary>
	public void loadLevelInBackground()
	{
		if(!loader)
		{
			loader = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		}
		
		if(!loader)
		{
			print("CANNOT FIND SCENE LOADER!!");
			
			return;
		}
		
		loader.loadLevelInBackground(sceneToLoad);
	}
}
