/*
 * Spins three stat spinners, for wits, fighting and charisma. Each pick becomes a -3 or +3 bonus
 * shown on that stat's label, plus an inventory item such as ShroomingWitsMinus3. After the second
 * pick, story link item 1 is picked up and the close button is shown.
 */
using UnityEngine;

public class BBCloneShroomer : MonoBehaviour {
	public BBPopupPanelAction popupper;	
	public BBCloneRandomNumberAction randomSpinnerWits;
	public BBCloneRandomNumberAction randomSpinnerFighting;
	public BBCloneRandomNumberAction randomSpinnerCharisma;
	public UILabel bonusWits;
	public UILabel bonusFighting;
	public UILabel bonusCharisma;
	public GameObject winloseButton;
	
	private BBCombatLink storyLink;
	private int pickCount;
	
	public void startCombat(BBCombatLink theLink){
		bonusWits.text = "0";
		bonusFighting.text = "0";
		bonusCharisma.text = "0";
		
		storyLink = theLink;
		pickCount = 0;
		
		randomSpinnerWits.reset();
		randomSpinnerWits.startSpinning();
		randomSpinnerFighting.reset();
		randomSpinnerFighting.startSpinning();
		randomSpinnerCharisma.reset();
		randomSpinnerCharisma.startSpinning();
		
		popupper.popup();
		winloseButton.SetActive(false);
	}
	
	public string bonusForPicker(BBCloneRandomNumberAction picker){
		// Values 0 and 1 give -3; values 2 and 3, and any other value, give +3.
		if(picker.chosenValue == 0) return "-3";
		if(picker.chosenValue == 1) return "-3";
		if(picker.chosenValue == 2) return "+3";
		if(picker.chosenValue == 3) return "+3";

		return "+3";
	}
	
	public void pickupItemForPicker(BBCloneRandomNumberAction picker)
	{
		string basicID = "Shrooming";
		if(picker == randomSpinnerWits) basicID += "Wits";
		if(picker == randomSpinnerFighting) basicID += "Fighting";
		if(picker == randomSpinnerCharisma) basicID += "Charisma";
		
		// The item ID is the prefix plus the stat plus the sign, so fighting with a value of 2
		// gives ShroomingFightingPlus3. Values above 3 get no sign suffix.
		if(picker.chosenValue == 0) basicID += "Minus3";
		if(picker.chosenValue == 1) basicID += "Minus3";
		if(picker.chosenValue == 2) basicID += "Plus3";
		if(picker.chosenValue == 3) basicID += "Plus3";
		
		BBGameController.instance.character.pickupItemWithID(basicID, 1);
	}
	
	public void didPickNumber(BBCloneRandomNumberAction pickObject)
	{
		pickCount++;
		
		if(pickObject == randomSpinnerWits) bonusWits.text = bonusForPicker(pickObject);
		if(pickObject == randomSpinnerFighting) bonusFighting.text = bonusForPicker(pickObject);
		if(pickObject == randomSpinnerCharisma) bonusCharisma.text = bonusForPicker(pickObject);

		pickupItemForPicker(pickObject);
		
		// Exactly two picks resolve the link. The count is not capped, so a third pick still
		// awards its item but does not pick up the link again.
		if(pickCount == 2){
			storyLink.pickupLinkItem(1);
			winloseButton.SetActive(true);
		}
		
	}
	
	public void closeDown(){
	
		popupper.unpop();
		BBMasterLayout theMaster = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
		theMaster.rollDidComplete();
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
		
		BBGameController.instance.character.refreshStats();
	}
}
