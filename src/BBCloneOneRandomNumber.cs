/*
 * Runs one spin whose value changes the character's inventory, then resolves the story link. A
 * nonzero value is taken from health when the config string is exactly "YES"; otherwise it is
 * added to the randomNumber item. A value of zero changes no item.
 */
using UnityEngine;

public class BBCloneOneRandomNumber : MonoBehaviour {
	public BBPopupPanelAction popupper;	
	public BBCloneRandomNumberAction randomSpinner;
	public GameObject winloseButton;

	private BBCombatLink storyLink;
	
	public void startCombat(BBCombatLink theLink){
		storyLink = theLink;
		randomSpinner.reset();
		randomSpinner.startSpinning();
		popupper.popup();
		winloseButton.SetActive(false);
	}
	
		
	public void didPickNumber(BBCloneRandomNumberAction pickObject)
	{
		Debug.Log("erm " + pickObject.chosenValue);
		if(pickObject.chosenValue != 0){
		
			if(BBConfigManager.instance.stringForKey("special random number health loss") == "YES"){
				Debug.Log("FUUUUUUUUUUUCCCCCCKKKK");
				BBGameController.instance.character.dropItemWithID("health", pickObject.chosenValue);
				
			}else{
				BBGameController.instance.character.pickupItemWithID("randomNumber", pickObject.chosenValue);
			}
		}
		// Link item 1 is picked up whatever the value, and then the close button is shown.
		storyLink.pickupLinkItem(1);
		
		winloseButton.SetActive(true);
	}
	
	
	public void closeDown(){
	
		popupper.unpop();
		BBMasterLayout theMaster = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
		theMaster.rollDidComplete();
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
		
		BBGameController.instance.character.refreshStats();
	}
}
