/*
 * An image placed in laid-out text. loadTexture picks the image name, dropping "_col" when the
 * saved skin mode is 1, and has BBResourceLoader fill the renderer's material. It then sizes the
 * renderer and any box collider to a size fitted into the orientation limits. Afterwards it frees
 * unused assets, and checkBigifyStatus turns the collider off when config forbids zooming or lists
 * this image as an exception.
 */
using System;
using UnityEngine;

public class BBInlineImage : MonoBehaviour
{
	public string fullRezImageName;
	
	public Renderer imageRenderer;
	
	public string resourceDirectory = string.Empty;
	public string imageName = string.Empty;
	
	public float maxWidth = 300;
	public float maxHeight = 500;
	
	public Vector2 listedImageSize;
	
	public float finalWidth;
	public float finalHeight;
	
	public string placeholderName = "placeholder";
	
	public bool showAtStart;
	
	void Start()
	{
		if(showAtStart == true)
		{
			loadTexture();
		}
	}
	
	
	public void checkBigifyStatus()
	{
		if(BBConfigManager.instance.boolForKey("allow image zooming") == false)
		{
			GetComponent<BoxCollider>().enabled = false;
			return;
		}
		string exceptions = BBConfigManager.instance.stringForKey("image zoom exception list");
		// The list is split on commas and compared exactly, so in "a, b" the entry " b" does not
		// match an image named "b".
		string[] exceptionList = exceptions.Split(","[0]);
		
		foreach(string name in exceptionList)
		{
			if(name == imageName)
			{
				GetComponent<BoxCollider>().enabled = false;
				return;
			}
		}
		
		GetComponent<BoxCollider>().enabled = true;
		return;
		
	}
	
	
	public void loadTexture()
	{
		

		string loadableName = imageName;
		if(PlayerPrefs.GetInt("BBSkinMode") == 1)
		{
			loadableName = imageName.Replace("_col",string.Empty);
			
		}
		
		fullRezImageName = loadableName;
		
		BBResourceLoader.findFullRezImage(this,loadableName,imageRenderer.material,0.85f);
		// setSize must run before the scale is applied, because it derives finalWidth and
		// finalHeight from listedImageSize.
		setSize();
		
		imageRenderer.gameObject.transform.localScale = new Vector3(finalWidth,finalHeight,1);
		
		BoxCollider myBox = gameObject.GetComponent<BoxCollider>();
		if(myBox != null)
		{
			myBox.size = new Vector3(finalWidth, finalHeight, 1);
		}
		
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		checkBigifyStatus();
		
	
		BBUIRemoteColliderParasite collider = GetComponent<BBUIRemoteColliderParasite>();
		if(collider != null)
		{
			Debug.Log("FUFUFUFUFFUF");
		}
	}
	
	
	private void setSize()
	{
		
			// The limits are overwritten from the orientation controller on every call, so
			// inspector values for maxWidth and maxHeight do not last.
			maxHeight = BBOrientationController.instance.maxInlineImageHeight;
			maxWidth = BBOrientationController.instance.maxInlineImageWidth;
		
		
		
		finalWidth = listedImageSize.x;
		finalHeight = listedImageSize.y;
		
	
		// Only an image that reaches or passes a limit is scaled. The smaller of the two limit
		// ratios is taken, so an image exactly at one limit and under the other stays at factor 1.
		if(finalWidth < maxWidth && finalHeight < maxHeight)
		{
			return;
		}
		
		
		
		// The side furthest over its limit sets the scale, e.g. 1000x500 with max 300 wide gives
		// factor 0.3, so 300x150.
		float scaleFactor = maxHeight / finalHeight;
		
		if(maxWidth / finalWidth < scaleFactor)
		{
			scaleFactor = maxWidth / finalWidth;
		}
		
		
		finalWidth *= scaleFactor;
		finalHeight *= scaleFactor;
		
		
		// A final clamp to the screen width applies when the width limit is wider than the screen.
		if(finalWidth > BBGameScreen.Width())
		{
			scaleFactor = BBGameScreen.Width() / finalWidth;
			finalWidth *= scaleFactor;
			finalHeight *= scaleFactor;
		}
		
	}
	
	
}
