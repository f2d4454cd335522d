/*
 * Shows the credits by opening the main book as a non-game book at section 0 in the "GamePage"
 * scene. The loader is found before any controller state changes, so a missing loader leaves the
 * game untouched.
 */
using UnityEngine;

public class BBShowCreditsAction : MonoBehaviour {
	
	void doTouchUp()
	{
		showCredits();
	}
	
	public void showCredits()
	{
		BBSceneLoadController loader = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		if(!loader)
		{
			print("CANNOT FIND SCENE LOADER!!");
			
			return;
		}
		
		BBGameController.loadMainBook();
		BBGameController.instance.nonGameBook = true;
		
		BBGameController.instance.loadCharacter();
		
		BBGameController.instance.changeSection(0);
		
		loader.loadLevelInBackground("GamePage");
	}
	
}
