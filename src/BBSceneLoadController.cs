/*
 * Starts a scene load by spawning the backgroundLoader prefab and sending it "fadeAndloadScene".
 * Loads by number, and requests for the main menu by either spelling, first switch the loader's
 * BBSceneLoader to scene number 1 or the number given.
 */
using UnityEngine;

public class BBSceneLoadController : MonoBehaviour {
	
	public GameObject backgroundLoader; // empty game object -- prefab
	
	public virtual void loadLevelInBackground(string sceneToLoad){
	    GameObject loader = (GameObject) Instantiate(backgroundLoader);
			
		// Both spellings are sent to scene 1 by number, and the name is still passed along.
		if ((sceneToLoad == "mainMenu") || (sceneToLoad == "MainMenu")){
		  BBSceneLoader l = (BBSceneLoader) loader.GetComponent(typeof(BBSceneLoader));
		  if (l != null){
		    l.loadNumberedScene = true;
		    l.sceneNumber = 1;
		  }
		}
		
	   loader.SendMessage("fadeAndloadScene", sceneToLoad, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void loadLevelInBackground(int sceneToLoadNumber){
	    GameObject loader = (GameObject) Instantiate(backgroundLoader);
		
		BBSceneLoader l = (BBSceneLoader) loader.GetComponent(typeof(BBSceneLoader));
		if (l != null){
		  l.loadNumberedScene = true;
		  l.sceneNumber = sceneToLoadNumber;
		}
		
	    loader.SendMessage("fadeAndloadScene", string.Empty, SendMessageOptions.DontRequireReceiver);
	}	
}
