/*
 * Builds the four-button extras popup. Each button's label comes from a config key and is bound by
 * method name to a loader on this object. Rules and lore open as non-game books through a
 * short-lived BBLoadNonGameBookAction. Gallery and achievements load their scenes in the
 * background.
 */
using UnityEngine;

public class BBExtrasButtonAction : MonoBehaviour
{		
	// --------------------------------------------------------------------------------	
	private void didPressButton()
	{		
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("main menu extras"));
		// buttonCount is set before the four labels and actions are filled in, at indices 0 to 3.
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 4;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("main menu rules"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "loadRules", this.gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("main menu gallery"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(1, "loadGallery", this.gameObject);
		
			BBUIPopupPanel.sharedPopupPanel.setButtonLabel(2, BBConfigManager.instance.stringForKey("main menu achievements"));
			BBUIPopupPanel.sharedPopupPanel.setButtonAction(2, "loadAchieves", this.gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(3, BBConfigManager.instance.stringForKey("main menu lore"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(3, "loadLore", this.gameObject);
	
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}

	private void loadRules() { loadNonGameBook("rules"); }
	private void loadLore() { loadNonGameBook("lore"); }
	private void loadGallery() { loadScene("Gallery"); }
	private void loadAchieves() { loadScene("Achievements"); }

	// Rules and lore open as non-game books, the way BBLoadNonGameBookAction does it.
	private void loadNonGameBook(string key)
	{
		// A throwaway object carries the loader. bookKey must be set before doTouchUp is sent.
		GameObject loaderObject = new GameObject(key + "Loader");
		BBLoadNonGameBookAction action = loaderObject.AddComponent<BBLoadNonGameBookAction>();
		action.bookKey = key;
		// SendMessage runs doTouchUp right away. Destroy takes effect later in the frame, so the
		// loader finishes before the object is removed.
		loaderObject.SendMessage("doTouchUp");
		Destroy(loaderObject);
	}

	private void loadScene(string sceneName)
	{
		// This finds the first BBSceneLoadController in the scene and asks it to load the named
		// scene.
		BBSceneLoadController loader = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		loader.loadLevelInBackground(sceneName);
	}
}
