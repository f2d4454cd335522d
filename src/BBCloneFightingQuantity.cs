/*
 * Shows a fighting total on a label: the character's quantity of itemID, plus the equipped item's
 * baseValue, plus the configured temporary_fighting change. It refreshes shortly after a late load
 * and again after each item-used notification, and writes through BBUILabelContent when present or
 * else straight to the UILabel.
 */
using UnityEngine;

public class BBCloneFightingQuantity : MonoBehaviour
{
	public string itemID = "stamina";

	public void Start()
	{
		BBNotificationServer.instance.registerForLateLoad(gameObject);
	}
	
	public void lateLoad()
	{
		Invoke ("updateDisplay", 0.2f);
		BBNotificationServer.instance.addObserver(gameObject, "BBItemWasUsedNotification");
	}
	
	public void BBItemWasUsedNotification()
	{
		Invoke ("updateDisplay", 0.1f);
	}
	
	public virtual void updateDisplay()
	{
		int quantity = BBGameController.instance.character.inventoryItemQuantity (itemID);
		BBInventoryItem equippedItem = BBEquipItemAction.equippedItem();
		if(equippedItem != null) {
			quantity += equippedItem.baseValue;
		}
		// The config key is fixed to temporary_fighting whatever itemID holds; e.g. quantity 7,
		// equipped baseValue 2 and a change of -1 show 8.
		int potionChange = BBConfigManager.instance.intForKey("temporary_fighting");
		quantity += potionChange;
		setLabelContent("" + quantity);
	}

	public void setLabelContent(string content)
	{
		BBUILabelContent labelContent = gameObject.GetComponent<BBUILabelContent>();
		if(labelContent != null) {
			labelContent.setLabelContent(content);
		} else {
			UILabel label = gameObject.GetComponent<UILabel>();
			label.text = content;
			label.MarkAsChanged();
		}
	}
}
