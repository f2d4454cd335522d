/*
 * Offers and applies a heal. doTouchUp shows the current life stat in a yes/no popup. Yes
 * schedules showLastPopup 0.65 s later. That adds the configured heal amount to the lifeStat item
 * and reports the new value in a one-button popup.
 */
using UnityEngine;

public class BBHealMeButtonAction : MonoBehaviour
{	
	// --------------------------------------------------------------------------------
	private void doTouchUp()
	{		
		// get the LifeStat
		BBInventoryItem lifeStat = BBGameController.instance.character.firstItemOfType("lifeStat");
		
		string theMessage = BBConfigManager.instance.stringForKey("heal popup");
		// The "<insert>" placeholder in the configured text is replaced with the current life
		// quantity.
		theMessage = theMessage.Replace("<insert>", "" + lifeStat.quantity);
		
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(theMessage);
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 2;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("heal yes"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "doHeal", this.gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("heal no"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(1, "nop", this.gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}


    private void doHeal()
    {
        // The heal runs in showLastPopup, invoked by name after 0.65 s, not at once.
        this.Invoke("showLastPopup", 0.65f);
    }
	
	public void showLastPopup()
	{
		// get the LifeStat
		BBInventoryItem lifeStat = BBGameController.instance.character.firstItemOfType("lifeStat");
		
		// get the amount to heal
		int amountToHeal = BBConfigManager.instance.intForKey("heal amount");
		
		// perform the heal
		lifeStat.resetQuantity(lifeStat.quantity+amountToHeal);
		
		// The message reports the quantity read after resetQuantity. For example, 4 plus a heal
		// amount of 6 shows whatever resetQuantity(10) stored.
		string theMessage = BBConfigManager.instance.stringForKey("heal completed");
		theMessage = theMessage.Replace("<insert>", "" + lifeStat.quantity);
		
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(theMessage);
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("heal ok"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "nop", this.gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}
}
