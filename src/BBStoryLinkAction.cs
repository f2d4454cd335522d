/*
 * Runs a story link when its object is clicked. Blocked links do nothing. Roll links either start
 * a simple dice roll or hand off to a combat controller. Popup links show their popup with this
 * object as delegate, and plain LINK types navigate through the master layout. A simple roll
 * returns through rollDidFinishWithValues, which checks achievements, totals the dice and shows
 * the result; dismissing that popup resets the dice and crossfades back to background music.
 */
using UnityEngine;
using System.Collections;

public class BBStoryLinkAction : MonoBehaviour {

	public BBMasterLayout linkDelegate;
	public BBStoryLink storyLink;
	
	BBDiceThrower diceThrower;
	BBMasterLayout masterLayout;
	
	// Use this for initialization
	void Start () {
	
		// Start caches the dice thrower and master layout that the roll and link paths use. The
		// early returns below only log.
		diceThrower = GameObject.Find("DiceThrower").GetComponent<BBDiceThrower>();
		masterLayout = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
		
		if(diceThrower == null)
		{
			Debug.Log("CANNOT FIND DiceThrower!!");
			return;
		}
		
		if(masterLayout == null)
		{
			Debug.Log("CANNOT FIND masterLayout!!");
			return;
		}
		
		
	}
	
	public void preloadSection()
	{
		// Only positive section IDs are cached; zero or negative IDs are skipped.
		if(storyLink.sectionID > 0)
		{
			BBGameController.instance.book.cacheSectionWithID(storyLink.sectionID);
		}	
	}
	
	public void OnClick () {
	
		if(storyLink.isBlock())
		{
			return;
		}
		
		// Roll links return here, so they never reach the LINK navigation below.
		if(storyLink is BBRollLink)
		{
			doRoll();
			return;
		}
		
		if(storyLink is BBPopupLink)
		{
			BBNotificationServer.instance.postNotification("BBPlayBoxCheck");
			
			((BBPopupLink)storyLink).popupDelegate = this.gameObject;
			((BBPopupLink)storyLink).doPopup();
		}
		else
		{
			// Links that are neither rolls nor popups navigate only when their type is LINK; other
			// types are ignored.
			if(storyLink.type == BBLinkType.LINK)
			{
				masterLayout.linkActionTo(storyLink.sectionID);
			}
		}
	}
	
	public void doRoll()
	{
		if(((BBRollLink)storyLink).isSimpleRoll())
		{
			startSimpleRoll();
		}
		else
		{
			startRollController();
		}
		
		// Combat music starts for both roll kinds, but only popupDismissed, reached after a simple
		// roll, posts the crossfade back.
		startCombatMusic();
		
		BBNotificationServer.instance.postNotification("BBHidePageButtons");
	}
	
	public void startRollController()
	{
		Debug.Log("COMBAT CONTROLLER!!!!");
		
		BBSystemHelper.debugHashtable(storyLink.record);
		
		BBNotificationServer.instance.postNotification("BBPlayFight");
		
		string theTag = "combatController";
		
		// Tag precedence: the default "combatController", overridden by the config key, overridden
		// in turn by the link record's "combatControllerTag". If both are set, the record wins.
		if(BBConfigManager.instance.stringForKey("combatControllerTag") != null)
		{
			theTag = BBConfigManager.instance.stringForKey("combatControllerTag");
		}
		
		if(storyLink.record["combatControllerTag"] != null)
		{
			theTag = storyLink.record["combatControllerTag"] as string;
		}
		
		
		GameObject controller = GameObject.FindGameObjectWithTag(theTag);
		
		if(controller == null)
		{
			Debug.Log("CANNOT FIND TAG: " + theTag);
			
			return;
		}
		
		// The whole link is passed to startCombat on the tagged controller.
		controller.SendMessage("startCombat", storyLink, SendMessageOptions.DontRequireReceiver);
	}
	
	public void startSimpleRoll()
	{
		diceThrower.reset();
		
		// The dice thrower will report back by sending rollDidFinishWithValues to this object.
		diceThrower.rollDelegate = gameObject;
		diceThrower.delegateMessage = "rollDidFinishWithValues";
		
		// A PlayerPrefs value of 1 selects the quick roll; any other value, or no value (default
		// 0), uses the full dice throw.
		if(PlayerPrefs.GetInt("BBQuickdiceOn", 0) == 1)
		{
			BBNotificationServer.instance.postNotification("BBPlayRoll");
			
			((BBRollLink)storyLink).quickRoll(diceThrower);
		}
		else
		{
			((BBRollLink)storyLink).rollWithDiceThrower(diceThrower);
		}
	}
	
	/// <summary>
	/// Three or more sixes earn the lucky achievement, and three or more ones the unlucky one; both
	/// can be earned from one roll. For example, [6,6,6,1] earns only the lucky one. Every element
	/// must be a boxed int, or the foreach cast throws.
	/// </summary>
	public static void checkAchievementWithValues(ArrayList rolledResults)
	{
		
		int sixCount = 0;
		int oneCount = 0;
		
		foreach(int aRoll in rolledResults)
		{
			if(aRoll == 6)
			{
				sixCount++;
			}
			if(aRoll == 1)
			{
				oneCount++;
			}
		}
		
		if(sixCount > 2)
		{
			string achievementID = BBConfigManager.instance.stringForKey("luckyRollerAchievementGameID");
			BBAchievementController.instance.gainAchievementWithID(achievementID, true);
		}
		
		if(oneCount > 2)
		{
			string achievementID = BBConfigManager.instance.stringForKey("unluckyRollerAchievementGameID");
			BBAchievementController.instance.gainAchievementWithID(achievementID, true);
		}
	}
	
	public virtual void rollDidFinishWithValues(ArrayList rolledResults)
	{
		checkAchievementWithValues(rolledResults);
		
		//Add up the dice's total
		int total = 0;
		
		// For example, rolls [3,5] give 8. The total is reported to the link before the popup text
		// is read from it.
		foreach(int aVal in rolledResults)
		{
			total += aVal;
		}
		
		((BBRollLink)storyLink).rollDidCompleteWithTotal(total);
		
		string theMsg = ((BBRollLink)storyLink).simpleRollPopupContent();
		string theOkButton = ((BBRollLink)storyLink).simpleRollPopupOkButton();
		
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(theMsg);
		
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, theOkButton);
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0,"popupDismissed", gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
		
		// Called right after the popup is shown, not when it is dismissed.
		masterLayout.rollDidComplete();
	}
	
	void popupRollDidComplete()
	{
		masterLayout.rollDidComplete();
	}
	
	void popupDismissed()
	{
		diceThrower.reset();
		stopCombatMusic();
	}
	
	void startCombatMusic()
	{
		BBNotificationServer.instance.postNotification("BBCrossfadeToCombat");
	}
	
	void stopCombatMusic()
	{
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
	}
}
