/*
 * Button for an ordinary inventory item. It shows the item's description, and on touch-up uses the
 * item through the character, refreshes the label, marks the button as spent once quantity falls
 * below 1, and posts an item-used notification.
 */
using UnityEngine;

public class BBUseItemAction : MonoBehaviour {

	BBInventoryItem itemToUse;
	public UILabel valueLabel;
	public UISprite buttonBackground;
	public UISprite strikethrough;
	GameObject delegateTarget;
	
	public void setInventoryItem(BBInventoryItem newItem)
	{
		strikethrough.gameObject.SetActive(false);
		
		itemToUse = newItem;
		valueLabel.text = newItem.inventoryDescription();
	}
	
	public void doTouchUp()
	{
		if(itemToUse != null)
		{
			BBGameController.instance.character.useItem(itemToUse);
			valueLabel.text = itemToUse.inventoryDescription();
			
			// The background is hidden and the strikethrough shown here. Only setInventoryItem
			// hides the strikethrough again; nothing here restores the background.
			if(itemToUse.quantity < 1)
			{
				buttonBackground.gameObject.SetActive(false);
				strikethrough.gameObject.SetActive(true);
			}
			
			BBNotificationServer.instance.postNotification("BBItemWasUsedNotification");
		}
	}
}
