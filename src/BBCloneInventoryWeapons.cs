/*
 * Builds one button per weapon in the given categories, stacked downward from startLocalPosition
 * by height, instead of writing the list into the label. Each refresh destroys the previous
 * buttons first. The label is shown only in the empty case, where the inherited handleEmpty writes
 * a reminder or hides the object, and the equipped item's button is told it is already in hand.
 */
using UnityEngine;
using System.Collections;

public class BBCloneInventoryWeapons : BBInventoryCategory
{
	public GameObject buttonPrefab;
	public Vector3 startLocalPosition = Vector3.zero;
	public float height = 45.0f;
	ArrayList buttons = new ArrayList();
	
	public void Start()
	{
		BBNotificationServer.instance.registerForLateLoad(gameObject);
	}
	
	public void lateLoad()
	{
		Invoke("updateDisplay", 0.2f);
		BBNotificationServer.instance.addObserver(gameObject, "BBItemWasUsedNotification");
	}
	
	public void BBItemWasUsedNotification()
	{
		Invoke ("updateDisplay", 0.1f);
	}
	
	public override void updateDisplay()
	{
		foreach(GameObject theButton in buttons) {
			Destroy (theButton);
		}
		
		buttons.Clear();
		
		ArrayList inventory;
		
		inventory = BBInventorySorter.filteredList(BBGameController.instance.character, categories);
		
		if(inventory.Count == 0) {
			listLabel.gameObject.SetActive(true);
			handleEmpty();
			return;
		}
		
		gameObject.SetActive(true);
		listLabel.gameObject.SetActive(false);
		
		BBInventoryItem equippedItem = BBEquipItemAction.equippedItem();
		
		int items = 0;
		
		Vector3 startPosition = startLocalPosition;
		foreach(BBInventoryItem inventoryItem in inventory) {
			// Items with quantity below one get no button; if none qualify, items stays 0 and the
			// empty path runs. E.g. height 45 puts the third button at startLocalPosition.y - 90.
			if(inventoryItem.quantity < 1) continue;
			items++;
			GameObject weaponButton = NGUITools.AddChild(gameObject, buttonPrefab);
			buttons.Add(weaponButton);
			weaponButton.transform.parent = transform;
			weaponButton.transform.localPosition = startPosition;
			weaponButton.transform.localScale = Vector3.one;
			weaponButton.SendMessage("setInventoryItem", inventoryItem, SendMessageOptions.DontRequireReceiver);
			startPosition.y += -height;
			if(equippedItem != null && equippedItem == inventoryItem) {
				weaponButton.SendMessage("alreadyInHand", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if(items == 0) {
			listLabel.gameObject.SetActive(true);
			handleEmpty();
			return;
		}
	}
}
