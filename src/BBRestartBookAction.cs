/*
 * Asks for confirmation with a two-button shared popup before restarting. "Yes" calls doRestart on
 * this object, which loads the "BookCover" scene through the scene loader; "no" calls "nop".
 */
using UnityEngine;

public class BBRestartBookAction : MonoBehaviour {

	void doTouchUp()
	{
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("restart popup"));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 2;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("restart yes"));
		// The popup invokes the action by method name, so doRestart must stay public and keep this
		// exact name.
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0,"doRestart", gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("restart no"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(1,"nop",gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}
	public void doRestart()
	{
		// If no scene loader exists, only a log line is printed and the popup has already closed
		// its choice.
		BBSceneLoadController loader = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		if(!loader)
		{
			print("CANNOT FIND SCENE LOADER!!");
			
			return;
		}
		loader.loadLevelInBackground("BookCover");
	}
}
