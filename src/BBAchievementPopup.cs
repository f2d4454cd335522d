/*
 * Shows gained achievements one at a time on the object named "BBAchievementPopup". IDs wait in a
 * queue while isPopped says a popup is up. unPop shows the next one after 0.5 s. checkUnpop closes
 * each popup after about 4 s unless another has replaced it.
 */
using UnityEngine;
using System.Collections;

public class BBAchievementPopup : MonoBehaviour {
	public string contentKey = "achievement gained";
	public UILabel achievementLabel;
	private bool isPopped = false;
	private ArrayList achievementQueue = new ArrayList();
	private string currentlyPopped = string.Empty;
	
	public static void popupWithAchievement(string achievementID) {
		// GameObject.Find matches the name that Start gives this object, and finds active objects
		// only.
		GameObject popupGO = GameObject.Find("BBAchievementPopup");
		
		BBAchievementPopup popup = popupGO.GetComponent<BBAchievementPopup>();
		popup.addAchievementToQueue(achievementID);
		popup.startPopQueue();
	}
	
	void Start() {
		name = "BBAchievementPopup";
	}
	
	void test() {
		popupWithAchievement("105EliteZombieKiller");
		popupWithAchievement("113BirthdayWarlock");
		popupWithAchievement("117PhoneJacker");
	}
	
	public void addAchievementToQueue(string achievementID) {
		achievementQueue.Add(achievementID);
	}
	
	public void popupWithAchievementID(string achievementID) {
		BBAchievement achievement = BBAchievementController.instance.achievementWithGameID(achievementID);
		
		if (achievement == null) {
			Debug.Log("cannot find achievement! " + achievementID);
			// Nothing is shown, so the queue goes on at once with the next ID.
			isPopped = false;
			popNextAchievement();
			return;
		}
		
		// The config text for contentKey, with "<insert>" replaced by the achievement's
		// description.
		string display = BBConfigManager.instance.stringForKey(contentKey).Replace("<insert>", achievement.description);
		achievementLabel.text = display;
		currentlyPopped = achievementID;
		
		BBPopupper.lerpPop(this.transform);
		
		// Passing the ID lets the timer notice when this popup has been replaced.
		StartCoroutine(checkUnpop(achievementID));
	}
	
	public void startPopQueue () {
		if (isPopped == true) {
			return;
		}
		popNextAchievement();
	}
	
	public void popNextAchievement () {
		if (achievementQueue.Count == 0) {
			return;
		}
		
		isPopped = true;
		
		// First in, first out: the oldest queued ID is shown next.
		string achievement = achievementQueue[0] as string;
		achievementQueue.RemoveAt(0);
		popupWithAchievementID(achievement);
	}
	
	public void unPop () {
		
		if (isPopped == false) {
			return;
		}
		
		BBPopupper.lerpUnpop(this.transform);
		
		// isPopped stays true during the 0.5 s gap, so startPopQueue does not start a second popup
		// meanwhile.
		if (achievementQueue.Count == 0) {
			isPopped = false;
		}
		else {
			Invoke("popNextAchievement", 0.5f);
		}
	}
	
	/// <summary>
	/// Checks every 0.25 s for 4 s (16 waits) and stops early once currentlyPopped holds a
	/// different ID.
	/// </summary>
	IEnumerator checkUnpop(string achievementToUnpop) {
		float checkUnpopTime = 4.0f;
		
		while (checkUnpopTime > 0) {
			if (achievementToUnpop != currentlyPopped) {
				yield break;
			}
			yield return new WaitForSeconds(0.25f);
			checkUnpopTime = checkUnpopTime - 0.25f;
		}
		
		if (achievementToUnpop == currentlyPopped) {
			unPop();	
		}
	}
}
