/*
 * Fills achievement buttons with item achievements once late loading runs, after Start registers
 * the object for it. Buttons that already hold an ID keep it. Each empty button, in the order
 * FindObjectsOfType returns them, takes the next achievement that no button shows yet. Empty
 * buttons left over once the pool runs out get an empty ID and are deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBAchievementViewController : MonoBehaviour
{
	ArrayList achievementSprites = new ArrayList();
	
	public BBAchievementViewController ()
	{
	}
	
	public void Start()
	{
	
		BBNotificationServer.instance.registerForLateLoad(gameObject);
		
	}
	
	public void lateLoad()
	{
		
		achievementSprites.AddRange(FindObjectsOfType(typeof(BBAchievementButton)));
					
		List<BBAchievement> unclaimedAchievements = new List<BBAchievement>();
		
		unclaimedAchievements.AddRange(BBAchievementController.instance.itemAchievementList());
		
		// The first pass strikes every achievement already bound to a button from the pool, so no
		// achievement appears on two buttons.
		foreach(BBAchievementButton sprite in achievementSprites)
		{
			if(sprite.achievementID == null || sprite.achievementID == string.Empty)
			{
				continue;
			}
			BBAchievement ach = BBAchievementController.instance.achievementWithGameID(sprite.achievementID);
			unclaimedAchievements.Remove(ach);
		}
		
		int i = 0;
		foreach(BBAchievementButton sprite in achievementSprites)
		{
			if(sprite.achievementID != null && sprite.achievementID != string.Empty)
			{
				sprite.updateDisplay();
				continue;
			}
			// i counts only handed-out achievements: with three free achievements and five empty
			// buttons, the first three get IDs and the last two are hidden.
			if(unclaimedAchievements.Count > i)
			{
				sprite.achievementID = unclaimedAchievements[i].gameID;
				sprite.updateDisplay();
				i++;
			}else{
				sprite.achievementID = string.Empty;
				sprite.updateDisplay();
				sprite.gameObject.SetActive(false);
			}
		}
		
	}
	
	
	
	void OnEnable()
	{
		gameObject.BroadcastMessage("updateDisplay",SendMessageOptions.DontRequireReceiver);
	}

}
