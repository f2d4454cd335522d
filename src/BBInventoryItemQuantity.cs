/*
 * Base for single-value inventory labels: after a late load and after each item-used notification
 * it schedules updateDisplay, which subclasses override. The default shows itemID's quantity plus
 * a temporary_<itemID> config adjustment; e.g. quantity 10 with temporary_stamina -2 shows 8.
 * setLabelContent prefers BBUILabelContent and otherwise writes the UILabel directly.
 */
using UnityEngine;

public class BBInventoryItemQuantity : MonoBehaviour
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
		int potionChange = BBConfigManager.instance.intForKey("temporary_" + itemID);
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
