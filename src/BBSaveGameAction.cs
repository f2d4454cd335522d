/*
 * Starts the game controller's autosave whenever a doTouchUp message, such as the one
 * BBStandaloneButton sends, reaches this object.
 */
using UnityEngine;

public class BBSaveGameAction : MonoBehaviour
{
	void doTouchUp()
	{
		BBGameController.instance.autoSave();
	}
}
