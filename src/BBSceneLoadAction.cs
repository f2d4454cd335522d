/*
 * Loads sceneToLoad synchronously with Application.LoadLevel, without going through the scene
 * loader.
 */
using UnityEngine;

public class BBSceneLoadAction : MonoBehaviour {

	public string sceneToLoad;
	
	void doTouchUp () {
	
		Application.LoadLevel(sceneToLoad);

	}
}
