/*
 * Button for special inventory items. OnClick dispatches on the item's game ID to handlers that
 * heal, raise max health and heal, offer to go back a step, or start a psychic vision.
 * Confirmation popups call back into this object by method name through the shared popup panel.
 * mediPackID carries which item to consume from handleMediPack to doMediPak.
 */
using UnityEngine;

public class BBSpecialItemAction : MonoBehaviour {

	/// <summary>
	/// Set by setInventoryItem; while it is null, clicks do nothing.
	/// </summary>
	BBInventoryItem itemToUse;
	public UILabel valueLabel;
	public UISprite buttonBackground;
	public UISprite strikethrough;
	
	/// <summary>
	/// Game ID of the item doMediPak drops. It is set by handleMediPack before any popup is shown.
	/// </summary>
	public string mediPackID;
	
	GameObject delegateTarget;
	BBSimpleFader theFader;
	
	
	public void setInventoryItem(BBInventoryItem newItem)
	{
		// Assigning an item clears any strikethrough left from earlier use.
		strikethrough.gameObject.SetActive(false);
		
		itemToUse = newItem;
		valueLabel.text = newItem.inventoryDescription();
	}
	
	/// <summary>
	/// IDs are compared exactly and case-sensitively; any unlisted ID does nothing.
	/// </summary>
	public void OnClick () {
	
		if(itemToUse != null)
		{
			if(itemToUse.gameID == "VpChip")
			{
				handleVPChip();
				return;
			}
			
			if(itemToUse.gameID == "MediPack")
			{
				handleMediPack("MediPack");
				return;
			}
			
			if(itemToUse.gameID == "CaveNewtMeal")
			{
				handleCaveNewtMeal();
				return;
			}
			
			if(itemToUse.gameID == "TimeByte")
			{
				handleTimeByte();
				return;
			}
			
			if(itemToUse.gameID == "PsychicPower")
			{
				handlePsychicPower();
				return;
			}
		}
	}
	
	public void handleTimeByte()
	{
		BBNotificationServer.instance.postNotification("BBCloseSettingsNotification");
		// popupWarning runs 0.35 seconds later by name. The TimeByte and VpChip paths are the
		// same.
		Invoke("popupWarning",0.35f);
		
	}
	
	public void handleCaveNewtMeal()
	{
		// The 3 max_health are picked up before the heal check, so that check sees the updated
		// max_health item.
		BBGameController.instance.character.pickupItemWithID("max_health",3);
		handleMediPack("CaveNewtMeal");
	}
	public void handleVPChip()
	{
		BBNotificationServer.instance.postNotification("BBCloseSettingsNotification");
		Invoke("popupWarning",0.35f);
	}
	
	public void handleMediPack(string gameID)
	{
		// Both "health" and "max_health" items must exist in the inventory, since their quantities
		// are read without a null check.
		BBInventoryItem healthItem = BBGameController.instance.character.inventoryItem("health");
		BBInventoryItem maxHealthItem = BBGameController.instance.character.inventoryItem("max_health");
		
		mediPackID = gameID;
		
		// Asks first when health is within 2 of max. Health 9 with max 10 gives 9 ≥ 8, so the
		// popup appears. Health 7 gives 7 ≥ 8 false, so the heal happens at once.
		if(healthItem.quantity >= maxHealthItem.quantity - 2)
		{
			
			BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("healing item note"));
			BBUIPopupPanel.sharedPopupPanel.buttonCount = 2;
			
			BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("healing item yes"));
			BBUIPopupPanel.sharedPopupPanel.setButtonAction(0,"doMediPak", gameObject);
			
			BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("healing item no"));
			BBUIPopupPanel.sharedPopupPanel.setButtonAction(1,"nop",gameObject);
			
			BBUIPopupPanel.sharedPopupPanel.showPopup();
		}
		else
		{
			doMediPak();
		}
		
		// This runs as soon as the popup is shown, before any answer. A heal confirmed later
		// through doMediPak is not followed by this call.
		BBGameController.instance.character.refreshStats();
	}
	
	public void doMediPak()
	{
		// Consumes one of whichever item handleMediPack recorded, then picks up 100 health.
		BBGameController.instance.character.dropItemWithID(mediPackID,1);
		BBGameController.instance.character.pickupItemWithID("health",100);
		
		BBNotificationServer.instance.postNotification("BBItemWasUsedNotification");
	}
	
	public void popupWarning()
	{
		// "Yes" calls doGoBack; "no" calls "nop".
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("go back popup"));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 2;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("go back yes"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0,"doGoBack", gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("go back no"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(1,"nop",gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}
	
	public void doGoBack()
	{
		// Drops 10 of the clicked item's own ID, either VpChip or TimeByte.
		BBGameController.instance.character.dropItemWithID(itemToUse.gameID,10);
		
		// Requires an object named "SimpleFader". Clearing its target leaves the two delegates
		// below to drive the fade.
		theFader = GameObject.Find("SimpleFader").GetComponent<BBSimpleFader>();
		theFader.target = null;
		
		theFader.fadeWithActions(delegate() {
			
			// The step back happens before the reflow, so the layout is rebuilt for the section
			// the controller returns to. The image cache is cleared first.
			BBGameController.instance.goBackOneStep();
			
			BBMasterLayout mLayout = FindObjectOfType(typeof(BBMasterLayout)) as BBMasterLayout;
			mLayout.imageManager.clearCache();
			
			mLayout.reflowWithSection(BBGameController.instance.section);
			
			mLayout.pageFlipper.doSectionChangeFlip(false);
		}, 
			delegate() {
				theFader.turnOffCamera();
			});
	}
	
	/// <summary>
	/// Repeats doGoBack's fade-out steps, then fades back in with turnOffCamera as the action. It
	/// relies on theFader, which only doGoBack sets.
	/// </summary>
	public void fadeOutComplete()
	{
		BBGameController.instance.goBackOneStep();
		
		BBMasterLayout mLayout = FindObjectOfType(typeof(BBMasterLayout)) as BBMasterLayout;
		mLayout.imageManager.clearCache();
		
		mLayout.reflowWithSection(BBGameController.instance.section);
		
		mLayout.pageFlipper.doSectionChangeFlip(false);
		
		theFader.target = theFader.gameObject;
		theFader.action = "turnOffCamera";
		theFader.startFadeIn(true);
		
	}
	
	public void handlePsychicPower()
	{
		// Unlike the go-back items, the popup here is shown immediately after the close
		// notification, with no delay.
		BBNotificationServer.instance.postNotification("BBCloseSettingsNotification");
		
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("clone psychic popup"));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 2;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("clone psychic yes"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0,"doPsychicVision", gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("clone psychic no"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(1,"nop",gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}
	
	public void doPsychicVision()
	{
		BBGameController.instance.character.dropItemWithID("PsychicPower",10);

		// The character is saved under this fixed name before "inPsychicVision" is picked up, so
		// that save does not contain the flag.
		BBGameController.instance.saveGameController.saveCharacterWithName(BBGameController.instance.character,"CloneActSavePointForDeadCharacters9");

		
		BBGameController.instance.character.pickupItemWithID("inPsychicVision",1);
		
		// The current section ID is stored under "BBClonePsycicStartSection" in PlayerPrefs.
		PlayerPrefs.SetInt("BBClonePsycicStartSection",BBGameController.instance.section.sectionID);
		
		BBMasterLayout mLayout = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
		
		BBNotificationServer.instance.postNotification("BBStartPsychicCamera");
		// The current section is cached, then linked to, after the psychic camera notification is
		// posted.
		BBGameController.instance.book.cacheSectionWithID(BBGameController.instance.section.sectionID);
		mLayout.linkActionTo(BBGameController.instance.section.sectionID);
	}
}
