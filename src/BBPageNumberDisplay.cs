/*
 * Shows the current section's displayID in a label, refreshed on each BBSectionDidReflow
 * notification; non-game books and display IDs below 1 leave it blank.
 */
using UnityEngine;

public class BBPageNumberDisplay : MonoBehaviour
{
	UILabel myLabel;

	void Start()
	{
		myLabel = GetComponent<UILabel>();
		BBNotificationServer.instance.addObserver(gameObject, "BBSectionDidReflow");
		BBSectionDidReflow();
	}

	void BBSectionDidReflow()
	{
		if(BBGameController.instance.nonGameBook) {
			myLabel.text = string.Empty;
		} else if(BBGameController.instance.section.displayID < 1) {
			myLabel.text = string.Empty;
		} else {
			myLabel.text = string.Empty + BBGameController.instance.section.displayID;
		}
	}
}
