/*
 * On click, loads a scene through the scene loader. It uses the build index when sceneToLoadNumber
 * is zero or more; with the default of -1 it uses the scene name.
 */
using UnityEngine;

public class BBSimpleSceneLoadAction : MonoBehaviour {
	
	public string sceneToLoad;
	public int sceneToLoadNumber = -1;
	
	public void OnClick()
	{
		BBSceneLoadController loader = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		if(!loader)
		{
			print("CANNOT FIND SCENE LOADER!!");
			
			return;
		}
		
		if(sceneToLoadNumber >= 0)
		{
			loader.loadLevelInBackground(sceneToLoadNumber);
		}
		else
		{
			loader.loadLevelInBackground(sceneToLoad);
		}
	}
}
