using UnityEngine;

/// <summary>
/// Spawned by BBSceneLoadController: fades out, loads the scene by name or number, fades the new
/// scene in, then removes itself.
/// </summary>
public class BBSceneLoader : BBFader
{
	public bool loadNumberedScene;
	public int sceneNumber;
	
	void fadeAndloadScene(string sceneName)
	{
		// Kept through the load so the new scene can fade in.
		DontDestroyOnLoad(gameObject);
		
		fadeTo(1.0f, delegate() {
			if(loadNumberedScene) {
				Application.LoadLevel(sceneNumber);
			} else {
				Application.LoadLevel(sceneName);
			}
			
			fadeTo(0.0f, delegate() {
				Destroy(gameObject);
			});
		});
	}
}
