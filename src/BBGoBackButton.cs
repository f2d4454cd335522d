/*
 * Confirms and performs stepping back in the story. OnClick shows a yes/no popup whose yes calls
 * doGoBack. Each doGoBack variant finds the SimpleFader and fades out. During the fade it changes
 * the game position, clears the page image cache, reflows the layout for the new section, and does
 * a section-change flip. A second callback then turns the fader camera off. The variants differ
 * only in which BBGameController move they make.
 */
using UnityEngine;

public class BBGoBackButton : MonoBehaviour
{	
	// --------------------------------------------------------------------------------
	private BBSimpleFader theFader;
		
	
	// --------------------------------------------------------------------------------
	public void OnClick()
	{
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("go back popup"));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 2;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("go back yes"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "doGoBack", this.gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("go back no"));
		// "nop" is sent to this object, which has no such method, so the popup just closes with no
		// action.
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(1, "nop", this.gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}
	
	public void doGoBack()
	{    
        // The fader is looked up by name on every call and stored, because fadeOutComplete reads
        // it later.
        GameObject faderGo = GameObject.Find("SimpleFader");
        theFader = faderGo.GetComponent<BBSimpleFader>();
        
		theFader.target = null;
		theFader.turnOnCamera();
		theFader.fadeWithActions(delegate() {
			// The game state changes first, because the cache clear and the reflow use the new
			// BBGameController.instance.section.
			BBGameController.instance.goBackOneStep();

			BBMasterLayout masterLayout = GameObject.FindObjectOfType(typeof(BBMasterLayout)) as BBMasterLayout;		
			masterLayout.imageManager.clearCache();
			masterLayout.reflowWithSection(BBGameController.instance.section);
			masterLayout.pageFlipper.doSectionChangeFlip(false);
		}, delegate(){
			theFader.turnOffCamera();
		});
	}
    
    public void doGoBackToPrePsychic()
	{        
        GameObject faderGo = GameObject.Find("SimpleFader");
        theFader = faderGo.GetComponent<BBSimpleFader>();
        
		theFader.target = null;
		theFader.turnOnCamera();
		theFader.fadeWithActions(delegate() {
			// Same sequence as doGoBack, but it returns to the position before the psychic step.
			BBGameController.instance.goBackPrePsychic();
			
			BBMasterLayout masterLayout = GameObject.FindObjectOfType(typeof(BBMasterLayout)) as BBMasterLayout;		
			masterLayout.imageManager.clearCache();
			masterLayout.reflowWithSection(BBGameController.instance.section);
			masterLayout.pageFlipper.doSectionChangeFlip(false);
		}, delegate(){
			theFader.turnOffCamera();
		});
	}
    
    public void doGoBackToLastAct()
	{        
        GameObject faderGo = GameObject.Find("SimpleFader");
        theFader = faderGo.GetComponent<BBSimpleFader>();
        
		theFader.target = null;
		theFader.turnOnCamera();
		theFader.fadeWithActions(delegate() {
            // Same sequence as doGoBack, but it jumps to the last act.
            BBGameController.instance.goToLastAct();

			BBMasterLayout masterLayout = GameObject.FindObjectOfType(typeof(BBMasterLayout)) as BBMasterLayout;		
			masterLayout.imageManager.clearCache();
			masterLayout.reflowWithSection(BBGameController.instance.section);
			masterLayout.pageFlipper.doSectionChangeFlip(false);
		}, delegate(){
			theFader.turnOffCamera();
		});
	}
	
	/// <summary>
	/// Uses theFader, so one of the doGo methods must have run first. It then fades back in and
	/// calls turnOffCamera on the fader by name.
	/// </summary>
	public void fadeOutComplete()
	{
		BBGameController.instance.goBackOneStep();
		
		BBMasterLayout masterLayout = GameObject.FindObjectOfType(typeof(BBMasterLayout)) as BBMasterLayout;		
		masterLayout.imageManager.clearCache();
		masterLayout.reflowWithSection(BBGameController.instance.section);
		masterLayout.pageFlipper.doSectionChangeFlip(false);
		
		theFader.target = theFader.gameObject;
		theFader.action = "turnOffCamera";
		theFader.startFadeIn(true);
	}
}
