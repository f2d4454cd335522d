/*
 * A cover button that shows a thumbnail once its achievement is gained and opens a fixed texture
 * on the "bigImage" object. Before that, a touch shows the achievement popup instead. Start swaps
 * in the French texture when the saved language is "fr" and registers for late load, where
 * updateDisplay runs.
 */
using UnityEngine;

public class BBGalleryCoverButton : MonoBehaviour
{
	
	public BBGalleryCoverButton ()
	{
	
	}
	
	public UISprite mySprite;
	public string achievementID = "111MckennaMasterpiece";
	
	public bool didAchieve = false;
	
	public Texture forceBigTexture;
	public Texture forceBigTexture_fr;
	
	public string thumbImageName = "altCoverThumb~ipad";
	
	public Color backdropColor = Color.black;
	public float forceWidth = 640;
	public float forceHeight = 960;
	
	public float spriteSizeFactor = 0.55f;
	
	public void Start()
	{
		string language = PlayerPrefs.GetString(BBConfigManager.languageKey,"en");
		
		if(language == "fr")
		{
			forceBigTexture = forceBigTexture_fr;
		}
	
	
	
		BBNotificationServer.instance.registerForLateLoad(gameObject);
	}
	
	
	public void lateLoad()
	{
		updateDisplay();
	}

	public void updateDisplay()
	{	
		
		if(achievementID.Length < 1)
		{
			return;
		}
		
		if(BBAchievementController.instance.hasGainedAchievement(achievementID) == true)
		{
			if(mySprite == null)
			{
				return;
			}
			mySprite.gameObject.SetActive(true);
			
			mySprite.spriteName = thumbImageName;
			mySprite.MakePixelPerfect();
			// MakePixelPerfect first sets the sprite to its pixel size, so a 200-wide thumb ends
			// 110 wide with the default factor of 0.55.
			mySprite.gameObject.transform.localScale *= spriteSizeFactor;
			
			didAchieve = true;
		}
		
	}
	public void doTouchUp()
	{
		// didAchieve is set only by updateDisplay, so every touch before late load shows the
		// popup.
		if(didAchieve == false)
		{	
			BBAchievementPopup.popupWithAchievement(achievementID);
			return;
		}
		
		if(forceBigTexture != null)
		{
			GameObject bigImageObj = GameObject.Find("bigImage");
			BBBigImage bigImage = bigImageObj.GetComponent<BBBigImage>();
				
			bigImage.setFlagColor(backdropColor);
			bigImage.showTexture(forceBigTexture,forceWidth,forceHeight);
			
			return;
		}
		
		GameObject bigImageObj2 = GameObject.Find("bigImage");
		BBBigImage bigImage2 = bigImageObj2.GetComponent<BBBigImage>();
			
		bigImage2.setFlagColor(backdropColor);
		bigImage2.showTexture(forceBigTexture,forceWidth,forceHeight);
				
	}
}
