/*
 * Fills this object's label with the act or scene title, at Start and again on each section reflow
 * notification. Base texts come from config once and hold an "<insert>" marker. The marker is
 * replaced with the configured act number or with the section's displayID. A missing config text,
 * label, controller or section leaves the label unchanged. Non-game books clear the label, and a
 * displayID below 1 uses the dead variants.
 */
using System;
using UnityEngine;

public class BBCloneActSceneDisplay : MonoBehaviour
{
	
	public bool showAct = false;
	public bool showScene = false;
	
	private UILabel myLabel;
	
	private string actBase = string.Empty;
	private string sceneBase = string.Empty;
	
	private void Start()
	{
		BBNotificationServer.instance.addObserver(gameObject,"BBSectionDidReflow");
		BBSectionDidReflow();
	}
	
	private void BBSectionDidReflow()
	{
		// Empty means not fetched yet; if config returns null, the value stays null and the check
		// below stops every later update.
		if(actBase == string.Empty)
		{
			actBase = BBConfigManager.instance.stringForKey("clone act label");
		}
		
		if(sceneBase == string.Empty)
		{
			sceneBase = BBConfigManager.instance.stringForKey("clone scene label");
		}
		
		
		
		if(sceneBase == null || actBase == null)
		{
			Debug.Log("something is null! act:" + actBase + " scene:" + sceneBase);
			return;
		}
	
		if(myLabel == null)
		{
			myLabel = GetComponent<UILabel>();
		}
		
		
		if(myLabel == null)
		{
			return;
		}
		
		if(BBGameController.instance == null)
		{
			 return;
		}
		
		if(BBGameController.instance.section == null)
		{
			return;
		}
	
		if(BBGameController.instance.nonGameBook == true)
		{
			myLabel.text = string.Empty;
			return;
		}
	
	
		if(BBGameController.instance.section.displayID < 1)
		{
			if(showAct == true)
			{
				myLabel.text = BBConfigManager.instance.stringForKey("clone act label dead");
			}	
			if(showScene == true)
			{
				myLabel.text = BBConfigManager.instance.stringForKey("clone scene label dead");
			}
			return;
		}
		
		string actNum = BBConfigManager.instance.stringForKey("TrialOfTheCloneAct");
		
		if(showAct == true)
		{
			myLabel.text = actBase.Replace("<insert>",actNum);
		}	
		// If both flags are set, the scene text is written last and wins.
		if(showScene == true)
		{
			myLabel.text = sceneBase.Replace("<insert>","" + BBGameController.instance.section.displayID);
		}
		
	}
	
	
	
	
}
