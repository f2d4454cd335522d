/*
 * Opens a popup with its win/lose button hidden, and closes it again; nothing else happens.
 */
using UnityEngine;

public class BBClonePsychicVision : MonoBehaviour {
	public BBPopupPanelAction popupper;	
	public GameObject winloseButton;
	
	public void startVision(){
		popupper.popup();
		winloseButton.SetActive(false);
	}
	
	public void closeDown(){
	
		popupper.unpop();
		
	}
}
