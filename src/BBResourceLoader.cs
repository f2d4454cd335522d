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
	private static Hashtable requestedImages = new Hashtable();	// Material -> image name last asked for
	
	public static void findFullRezImage(MonoBehaviour owner, string imageName, Material material, float delay)
	{
		requestedImages[material] = imageName;
		
		if(delay <= 0.0f)
		{
			loadImage(imageName, material);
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
		
		// A later request for the same material wins over this one.
		if((string)requestedImages[material] == imageName)
		{
			loadImage(imageName, material);
		}
	}
	
	private static void loadImage(string imageName, Material material)
	{
		Texture texture = textureNamed(fullRezDirectory + imageName);
		
		if(texture == null)
		{
			Debug.Log("cannot find full rez image " + imageName);
			texture = textureNamed(placeholderName);
		}
		
		requestedImages.Remove(material);
		material.mainTexture = texture;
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
