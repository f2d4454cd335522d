using System;
using UnityEngine;

public class BBInventoryCreator : MonoBehaviour {

	public GameObject landscapePrefab;
	public GameObject		portraitPrefab;

	// Use this for initialization

	void Start () {
     BBNotificationServer.instance.addObserver(gameObject, "BBShowInventory");
	}
	


	/// <summary>
	/// Landscape when height is less than width; equal dimensions take the portrait prefab. This
	/// creator destroys itself after spawning one screen.
	/// </summary>
	void BBShowInventory(){
		if (BBGameScreen.Height() < BBGameScreen.Width()){
			UnityEngine.Object.Instantiate(landscapePrefab);
		} else {
			UnityEngine.Object.Instantiate(portraitPrefab);
		}
		UnityEngine.Object.Destroy(gameObject);
	}	
}
