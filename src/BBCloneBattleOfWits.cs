/*
 * Runs a contest of skill against one enemy stat using three spinners. The player's skill is an
 * inventory stat plus a temporary config bonus, optionally halved, and each of up to three picks
 * adds a configured roll bonus. The highest pick plus skill must be strictly greater than the
 * enemy's value to win. If that has not happened by the third pick, the fight is lost.
 * updateOutcome redraws the comparison and runs both end checks after every pick.
 */
using UnityEngine;
using System.Collections;

public class BBCloneBattleOfWits : MonoBehaviour
{
	public BBCloneRandomNumberAction random1;
	public BBCloneRandomNumberAction random2;
	public BBCloneRandomNumberAction random3;
	public UILabel note1;
	public UILabel note2;
	public UILabel note3;
	public UILabel lastTappedNote;
	public BBPopupPanelAction popupper;	
	
	public UILabel enemyNameLabel;
	public UILabel enemySkillLabel;
	public UILabel playerSkillLabel;
	public UILabel outcomeLabel;
	
	public UILabel winLoseLabel;
	public GameObject winLoseButton;

	private BBCharacter character;
	private BBCombatLink storyLink;
	private Hashtable enemyRecord;
	private string enemyID;
	private string outcomeTemplate;
		
	private int largestPick;
	private int pickCount;
	
	private int enemySkill;
	private int playerSkill;
		
	/// <summary>
	/// These are the inventory item ID and the enemy record key being compared; as public fields
	/// they can be set differently on each component.
	/// </summary>
	public string playerSkillKey = "Wits";
	public string enemySkillKey = "defendValue";
	
	public void startCombat(BBCombatLink theLink){
		random1.reset();
		random1.startSpinning();
		random2.reset();
		random2.startSpinning();
		random3.reset();
		random3.startSpinning();
		note1.text = "";
		note2.text = "";
		note3.text = "";
		// Cleared here and then set on each pick to the note belonging to the tapped spinner.
		lastTappedNote = null;
		
		storyLink = theLink;
		winLoseButton.SetActive(false);
		
		largestPick = 0;
		pickCount = 0;
		
		string playerGameID = playerSkillKey;
		
		character = BBGameController.instance.character;
		
		BBInventoryItem playerSkillItem = character.inventoryItem(playerGameID);
		if(playerSkillItem == null) {
			Debug.Log("CANNOT FIND GAMEID: " + playerGameID);
		}
		// A missing stat counts as 0. Halving uses integer division, so 7 Wits plus 0 temporary
		// gives 3.
		playerSkill = playerSkillItem == null ? 0 : playerSkillItem.quantity;
		int tempWits = BBConfigManager.instance.intForKey("temporary_Wits");
		playerSkill = playerSkill + tempWits;
		if(BBConfigManager.instance.boolForKey("clone combat half wits") == true){
			playerSkill = playerSkill/2;
		}
		outcomeTemplate = BBConfigManager.instance.stringForKey("battle outcome template");
		// This preset text is blanked again by updateOutcome at the end, because no pick has been
		// made yet.
		outcomeLabel.text = outcomeTemplate.Replace("<highRoll>", "0").Replace("<comparison>", "");
		
		enemyID = storyLink.enemies[0] as string;
		enemyRecord = BBGameController.instance.book.gameObjectWithID(enemyID);
		
		if(enemyRecord == null) {
			Debug.Log("CANNOT FIND ENEMY! " + enemyID);
			return;
		}
		
		enemyNameLabel.text = enemyRecord["name"] as string;
		enemySkill = BBSystemHelper.intFromHashObject(enemyRecord[enemySkillKey]);
		enemySkillLabel.text = "" + enemySkill;
		
		playerSkillLabel.text = "" + playerSkill;
		
		popupper.popup();
		
		updateOutcome();
	}
	
	public void updateOutcome(){
		if(pickCount == 0){
			outcomeLabel.text = "";
			return;
		}
		
		string comparison = "<";
		// A tie shows "=", but checkWin does not count it as a win.
		if(largestPick + playerSkill > enemySkill) comparison = ">";
		if(largestPick + playerSkill == enemySkill) comparison = "=";
		
		
		outcomeLabel.text = outcomeTemplate.Replace("<highRoll>", "" + largestPick).Replace("<comparison>", comparison);
		
		checkWin();
		checkLose();
	}
		
	public void didPickNumber(BBCloneRandomNumberAction pickObject)
	{
		Debug.Log("erm " + pickObject.chosenValue);
		// Picks after the third are ignored, so pickCount never goes above 3.
		if(pickCount > 2) return;
		
		pickCount ++;
		
		int clonePlusses = BBConfigManager.instance.intForKey("clone combat roll bonus");
		
		// For example, a roll of 4 with a roll bonus of 1 scores 5; with skill 3 against an enemy
		// value of 7, 8 > 7 and the player wins.
		int myScore = pickObject.chosenValue + clonePlusses;
		
		if(myScore > largestPick){
			largestPick = myScore;
		}
		
	
		updateOutcome();
		if(pickObject == random1) lastTappedNote = note1;
		if(pickObject == random2) lastTappedNote = note2;
		if(pickObject == random3) lastTappedNote = note3;
		
		// The note judges this pick alone, while the outcome label uses the best pick so far.
		string noteText = BBConfigManager.instance.stringForKey("battle of wits lessthan note");		
		if(myScore + playerSkill > enemySkill) noteText = BBConfigManager.instance.stringForKey("battle of wits win note");
		if(myScore + playerSkill == enemySkill) noteText = BBConfigManager.instance.stringForKey("battle of wits equal note");
		
		if(lastTappedNote != null) lastTappedNote.text = noteText;
		
	}
	
	
	public void checkWin(){
	
		// A win needs the best pick plus skill to be strictly above the enemy's value, and it can
		// come on any pick.
		if(largestPick + playerSkill <= enemySkill) return;
		
		winLoseButton.SetActive(true);
		winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits win");
		storyLink.pickupLinkItem("WIN");
	}
	
	public void checkLose(){
		// A loss is decided only once all three picks are in.
		if(pickCount <= 2) return;
		if(largestPick + playerSkill > enemySkill) return;
		
		winLoseButton.SetActive(true);
		
		winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits lose");
		
		storyLink.pickupLinkItem("LOSE");
	}
		
	public void closeDown(){
		popupper.unpop();
		BBMasterLayout theMaster = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
		theMaster.rollDidComplete();
		
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
		BBGameController.instance.character.refreshStats();
	}
}
