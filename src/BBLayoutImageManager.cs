/*
 * Hands out inline images by name from a reusable pool. imageWithName strips .png, .jpg and .jpeg
 * and returns the image already mapped to that name. Otherwise it takes the next pooled image,
 * instantiating a masked or unmasked prefab per config when the pool is used up, gives it the
 * book's listed size and loads it. clearCache deactivates every pooled image, empties the map and
 * rewinds the index, so later requests reuse the same objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class BBLayoutImageManager : MonoBehaviour
{
	public GameObject maskedImagePrefab;
	public GameObject nonMaskedImagePrefab;
	
	public Hashtable imageMeta;
	
	private Hashtable imageMap = new Hashtable();
	
	private bool doMaskImages = false;
	
	private List<BBInlineImage> allImages = new List<BBInlineImage>();
	
	public string extension = "~ipad";
	
	
	public float maxImageWidth;
	public float maxImageHeight;
	public float defaultImageWidth = 768;
	public float defaultImageHeight = 1024;
	
	public bool forceExtension = false;
	
	private int imageIndex = 0;
	
	void Start()
	{
		
	
		// doMaskImages starts false, so images created before Start runs come from the unmasked
		// prefab.
		maxImageWidth = BBConfigManager.instance.floatForKey("unityInlineImageMaxWidth");
		maxImageHeight = BBConfigManager.instance.floatForKey("unityInlineImageMaxHeight");
		
	
		doMaskImages = BBConfigManager.instance.boolForKey("maskImages");
	}
	
	public void placeSpacerImage(Vector3 position)
	{
		
	}
	
	
	//
	// Get Instance API
	//
	public BBInlineImage imageForRecord(Hashtable record)
	{
		return imageWithName(record["value"] as string);
	}
	
	public BBInlineImage imageWithName(string imageName)
	{
		
		string scrubName = imageName.Replace(".png",string.Empty);
		scrubName = scrubName.Replace(".jpg",string.Empty);
		scrubName = scrubName.Replace(".jpeg",string.Empty);
		
		// Lookups use the stripped name, so "a.png" and "a.jpg" share one image until clearCache.
		BBInlineImage result = imageMap[scrubName] as BBInlineImage;
		
		if(result != null)
		{
			return result;
		}
		
	

		
		result = nextImage();
		result.imageName = scrubName;
		result.listedImageSize = BBGameController.instance.book.imageSizeForKey(scrubName);
		
		result.loadTexture();
		
		imageMap[scrubName] = result;
		return result;
	}
	
	public BBInlineImage nextImage()
	{
		// A new object is built only when every pooled image is already handed out; e.g. with 4
		// pooled and imageIndex at 4, a fifth is made, named InlineImage4.
		if(allImages.Count <= imageIndex)
		{
			GameObject imageGO;
			if(doMaskImages == true)
			{
				imageGO = (GameObject)Instantiate(maskedImagePrefab);
			}else{
				imageGO = (GameObject)Instantiate(nonMaskedImagePrefab);
			}
			
			BBInlineImage imageScript = (BBInlineImage)imageGO.GetComponent(typeof(BBInlineImage));
			imageGO.name = "InlineImage" + allImages.Count;
			allImages.Add(imageScript);
		}
		
		BBInlineImage result = allImages[imageIndex];
		result.gameObject.SetActive(true);
			
		imageIndex ++;
			
		return result;
		
		

	}
	
	public void clearCache()
	{
		foreach(BBInlineImage image in allImages)
		{
			image.gameObject.SetActive(false);
		}
		imageMap.Clear();
		imageIndex = 0;
		
		
		BBResourceLoader.resetSharedTexture();
		
	}
	
	
}
