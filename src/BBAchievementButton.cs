/*
 * Shows one achievement, found by gameID through the controller, on a sprite and an optional
 * label. updateDisplay puts the short name in the label. Once the achievement is gained it shows
 * the sprite with the wall image and rescales it. Clicking queues the achievement popup and posts
 * a box-check notification.
 */
using UnityEngine;

public class BBAchievementButton : MonoBehaviour {
	public UISprite mySprite;
	public UILabel myLabel;
	public string achievementID = string.Empty;
	public bool turnOffTextWhenAchieved = true;
	
	
	void Start() {
		// The scale is applied after MakePixelPerfect, so the controller's factor (0.5 by default)
		// multiplies the pixel-perfect size.
		mySprite.MakePixelPerfect();
		mySprite.gameObject.transform.localScale = 
			mySprite.gameObject.transform.localScale * 
				BBAchievementController.instance.achievementSpriteScaleFactor;
	}
	
	void OnDrawGizmos() {
	}
	
	public void updateDisplay() {
		// With no ID set, the sprite is hidden and the label cleared.
		if (achievementID.Length < 1) {
			mySprite.gameObject.SetActive(false);
			
			if (myLabel != null) {
				myLabel.text = string.Empty;
			}
			
			return;
		}
		
		BBAchievement achievement = 
			BBAchievementController.instance.achievementWithGameID(achievementID);
			
		if (achievement == null) {
			Debug.Log("CANNOT FIND ACHIEVEMENT: " + achievementID);
			return;
		}
		
		if (myLabel != null) { myLabel.text = achievement.shortName(); }
		
		
		// When the achievement is not yet gained, the sprite is left as it was and the label keeps
		// the name.
		if ( BBAchievementController.instance.hasGainedAchievement(achievementID)) {
			mySprite.gameObject.SetActive(true);
			
			// The sprite name is the wall image file name without ".png"; with none it stays as it was.
			if (achievement.wallImage == null) { return; }
			mySprite.spriteName = achievement.wallImage.Replace(".png", string.Empty);
			mySprite.MakePixelPerfect();
			mySprite.gameObject.transform.localScale = 
						mySprite.gameObject.transform.localScale * 
							BBAchievementController.instance.achievementSpriteScaleFactor;
			
			// Hides the whole label object, not just its text, and nothing here turns it back on.
			if (turnOffTextWhenAchieved && myLabel != null) {
				myLabel.gameObject.SetActive(false);
			}
		}
	}
	
	public void OnClick() {
		BBAchievementPopup.popupWithAchievement(achievementID);
		BBNotificationServer.instance.postNotification("BBPlayBoxCheck");
	}
	
	public void scaleSprite(float scaleFactor) {	
		mySprite.MakePixelPerfect();
		mySprite.gameObject.transform.localScale = 
			mySprite.gameObject.transform.localScale * 
				scaleFactor;
		BoxCollider collider = gameObject.GetComponent<BoxCollider>();		
	
		if (collider == null) {
			return;
		}	
	
		// The collider takes the sprite's scaled localScale as its size, so taps match what is
		// drawn.
		collider.size = mySprite.gameObject.transform.localScale;
	}
}
