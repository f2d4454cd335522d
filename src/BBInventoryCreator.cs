using System;
using UnityEngine;

public class BBInventoryCreator : MonoBehaviour {

	public GameObject landscapePrefab;
	public GameObject		portraitPrefab;
	GameObject screen;

	// Use this for initialization

	void Start () {
     BBNotificationServer.instance.addObserver(gameObject, "BBShowInventory");
	}
	


	/// <summary>
	/// Landscape when height is less than width; equal dimensions take the portrait prefab. Each
	/// call replaces the previous screen with a fresh one showing the character's current values.
	/// </summary>
	void BBShowInventory(){
		if (screen != null) Destroy(screen);
		if (BBGameScreen.Height() < BBGameScreen.Width()){
			screen = (GameObject)Instantiate(landscapePrefab);
		} else {
			screen = (GameObject)Instantiate(portraitPrefab);
		}
	}	
}
