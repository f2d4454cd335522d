/*
 * A gallery button tied to one achievement. updateDisplay shows the sprite only once the
 * achievement is gained; it picks the wall image, minus "_col" in black-and-white mode, and
 * records which image to open. OnClick hands that image name and the stored size to the object
 * named "bigImage", with a black or white flag color by mode. An empty ID hides the sprite, and an
 * unknown ID only logs.
 */
using System;
using UnityEngine;

public class BBBotZArtGalleryButton : MonoBehaviour
{
	
	public string imageName;
	public string achievementID = string.Empty;
	public UISprite mySprite;
	public UILabel label;
	public bool isColor = true;
	
	public float imageWidth = 768;
	public float imageHeight = 1024;
		
	
	public void updateDisplay()
	{
		
		if(achievementID.Length < 1)
		{
			mySprite.gameObject.SetActive(false);
			return;
		}
		
		BBAchievement ach = BBAchievementController.instance.achievementWithGameID(achievementID);
		
		if(ach == null)
		{
			Debug.Log("CANNOT FIND ACHIEVEMENT FOR ID " + achievementID);
			return;
		}
		
		if(isColor && label != null)
		{
			// The label keeps the description up to its first colon, e.g. "Painter: finish act
			// one" gives "Painter".
			label.text = ach.description.Split(":"[0])[0];
		}
		
		if(BBAchievementController.instance.hasGainedAchievement(achievementID) == true)
		{
			mySprite.gameObject.SetActive(true);
			
			// Without a wall image the sprite and the image name are left as they were.
			if(ach.wallImage == null)
			{
				Debug.Log("ACHEIVEMENT HAS NO WALL IMAGE: " + achievementID);
				return;
			}
			string spriteKey = ach.wallImage.Replace(".png",string.Empty);
			
			imageName = ach.imageRequired;
			if(isColor == false)
			{
				spriteKey = spriteKey.Replace("_col",string.Empty);
				imageName = imageName.Replace("_col",string.Empty);
			}
			
			// The scale is saved before MakePixelPerfect and restored after, so the button keeps
			// its laid-out size while the sprite changes.
			Vector3 savedScale = mySprite.gameObject.transform.localScale;
			
			mySprite.spriteName = spriteKey;
			mySprite.MakePixelPerfect();
			mySprite.gameObject.transform.localScale = savedScale;
			
		}
		
	}
	
	public void OnClick()
	{
		// Nothing opens until updateDisplay has set an image name for a gained achievement.
		if(imageName == null || imageName.Length < 1)
		{
			return;
		}
		
		GameObject bigImageObj = GameObject.Find("bigImage");
		
		if(isColor)
		{
			bigImageObj.SendMessage("setFlagColor",Color.black,SendMessageOptions.DontRequireReceiver);	
		}else{
			bigImageObj.SendMessage("setFlagColor",Color.white,SendMessageOptions.DontRequireReceiver);	
		}
	
		BBBigImage bigImage = bigImageObj.GetComponent<BBBigImage>();
		bigImage.defaultImageWidth = imageWidth;
		bigImage.defaultImageHeight = imageHeight;
		
		bigImageObj.SendMessage("showImageWithName",imageName,SendMessageOptions.DontRequireReceiver);
		BBNotificationServer.instance.postNotification("BBPlayBoxCheck");
	}
	
	public void scaleSprite(float scaleFactor)
	{
		mySprite.MakePixelPerfect();
		
		// The collider takes the sprite's scaled size, so the touch area matches what is drawn.
		mySprite.gameObject.transform.localScale *= scaleFactor;
		
		BoxCollider myBox = gameObject.GetComponent<BoxCollider>();
		if(myBox == null)
		{
			return;
		}
		myBox.size = mySprite.gameObject.transform.localScale;
		
	}
	
}
