using UnityEngine;
using System.Collections;

/// <summary>
/// Puts full-size images from Resources (fullRezDirectory + name) onto materials. With a delay,
/// the placeholder shows until the image loads. Loaded images are shared until reset.
/// </summary>
public class BBResourceLoader
{
	public static string fullRezDirectory = "Images/";
	public static string placeholderName = "placeholder";
	
	private static Hashtable sharedTextures = new Hashtable();	// image name -> Texture
	
	public static void findFullRezImage(MonoBehaviour owner, string imageName, Material material, float delay)
	{
		if(delay <= 0.0f)
		{
			material.mainTexture = textureNamed(fullRezDirectory + imageName);
			return;
		}
		
		material.mainTexture = textureNamed(placeholderName);
		// The wait runs on the kept animation helper: the owner's line is switched off and on as
		// the layout reflows, which would stop a coroutine of the owner's own.
		BBAnimationHelper.instance.StartCoroutine(loadAfterDelay(imageName, material, delay));
	}
	
	public static void resetSharedTexture()
	{
		sharedTextures.Clear();
		Resources.UnloadUnusedAssets();
	}
	
	private static IEnumerator loadAfterDelay(string imageName, Material material, float delay)
	{
		yield return new WaitForSeconds(delay);
		material.mainTexture = textureNamed(fullRezDirectory + imageName);
	}
	
	private static Texture textureNamed(string path)
	{
		if(sharedTextures[path] == null)
		{
			sharedTextures[path] = Resources.Load(path) as Texture;
		}
		
		return sharedTextures[path] as Texture;
	}
}
