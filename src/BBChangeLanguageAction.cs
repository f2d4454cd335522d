/*
 * Handles a click on a language button. It maps the chosen BBLanguage to a language code, changes
 * the configured language, reloads the main book, and then reloads the scene given by
 * sceneToLoadNumber in the background.
 */
using UnityEngine;

public class BBChangeLanguageAction : MonoBehaviour
{	
	// --------------------------------------------------------------------------------
	public BBLanguage language;
	
	public int sceneToLoadNumber = 1;
	
		
	// --------------------------------------------------------------------------------
	private void OnClick()
	{
		// Only ENGLISH and FRENCH map to a code. Any other value leaves the language as it is, but
		// the book and the menu are still reloaded.
		if(language == BBLanguage.ENGLISH)
		{
			BBConfigManager.instance.changeLanguage("en");
		}
		
		if(language == BBLanguage.FRENCH)
		{
			BBConfigManager.instance.changeLanguage("fr");
		}
		
		BBGameController.reloadMainBook();
		
		reloadMainMenu();
	}
	
	private void reloadMainMenu()
	{
		// If no BBSceneLoadController exists in the scene, a message is printed and nothing is
		// loaded.
		BBSceneLoadController loadController = GameObject.FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
        if (loadController == null)
		{
			print ("CANNOT FIND SCENE LOADER!!");
			return;
		}
		loadController.loadLevelInBackground(sceneToLoadNumber);
	}
}
