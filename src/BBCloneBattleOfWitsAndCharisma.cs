/*
 * Runs two contests at once against one enemy, one for wits and one for charisma. Each contest
 * allows up to three picks, and the highest pick plus the player's stat is compared with an enemy
 * stat. The stat item IDs and enemy keys come from config. Wits gets the temporary bonus and
 * optional halving, while charisma uses the raw stat. The player wins only when both contests are
 * strictly above the enemy, and every pick reruns both displays and both end checks through
 * updateOutcome.
 */
using UnityEngine;
using System.Collections;

public class BBCloneBattleOfWitsAndCharisma : MonoBehaviour
{
	public BBPopupPanelAction popupper;	
	
	public UILabel enemyNameLabel;
	public UILabel enemySkillLabel;
	public UILabel playerSkillLabel;
	public UILabel outcomeLabel;
	public UILabel outcomeNote;
	
	public UILabel charismaEnemyNameLabel;
	public UILabel charismaEnemySkillLabel;
	public UILabel charismaPlayerSkillLabel;
	public UILabel charismaOutcomeLabel;
	public UILabel charismaOutcomeNote;
	
	public UILabel winLoseLabel;
	public GameObject winLoseButton;

	private BBCharacter character;
	private BBCombatLink storyLink;
	private Hashtable enemyRecord;
	private string enemyID;
	private string outcomeTemplate;
		
	/// <summary>
	/// These hold the best pick and the pick count for each contest; picks add no roll bonus here.
	/// </summary>
	private int largestPick;
	private int largestCharismaPick;
	private int pickCount;
	private int charismaPickCount;
	
	private int enemySkill;
	private int playerSkill;
	
	private int enemyCharisma;
	private int playerCharisma;
		
	
	public void startCombat(BBCombatLink theLink){
		storyLink = theLink;
		winLoseButton.SetActive(false);
		
		largestPick = 0;
		pickCount = 0;
		
		largestCharismaPick = 0;
		charismaPickCount = 0;
		
		outcomeTemplate = BBConfigManager.instance.stringForKey("battle outcome template");
		// The "?" is replaced at once by updateOutcome, which blanks the label while there is no
		// wits pick.
		outcomeLabel.text = outcomeTemplate.Replace("<highRoll>", "?").Replace("<comparison>", "");
		
		string playerSkillGameID = BBConfigManager.instance.stringForKey("battle of wits statID");
		string playerCharismaGameID = BBConfigManager.instance.stringForKey("battle of charisma statID");
		
		character = BBGameController.instance.character;
		
		BBInventoryItem playerSkillItem = character.inventoryItem(playerSkillGameID);
		if(playerSkillItem == null) {
			Debug.Log("CANNOT FIND GAMEID: " + playerSkillGameID);
		}
		
		int tempWits = BBConfigManager.instance.intForKey("temporary_Wits");
		// A missing stat counts as 0 before the temporary bonus is added. Halving is integer
		// division, so (5 + 2) / 2 = 3.
		playerSkill = (playerSkillItem == null ? 0 : playerSkillItem.quantity) + tempWits;
		if(BBConfigManager.instance.boolForKey("clone combat half wits") == true){
			playerSkill = playerSkill/2;
		}
		BBInventoryItem playerCharismaItem = character.inventoryItem(playerCharismaGameID);
		if(playerCharismaItem == null) {
			Debug.Log("CANNOT FIND GAMEID: " + playerCharismaGameID);
		}
		
		
		// Charisma gets no temporary bonus and no halving.
		playerCharisma = playerCharismaItem == null ? 0 : playerCharismaItem.quantity;
		
		enemyID = storyLink.enemies[0] as string;
		enemyRecord = BBGameController.instance.book.gameObjectWithID(enemyID);
		
		if(enemyRecord == null) {
			Debug.Log("CANNOT FIND ENEMY! " + enemyID);
			return;
		}
		
		// The enemy field names come from config rather than being fixed.
		string enemySkillKey = BBConfigManager.instance.stringForKey("battle of wits enemy statKey");
		string enemyCharismaKey = BBConfigManager.instance.stringForKey("battle of charisma enemy statKey");
		
		enemyNameLabel.text = enemyRecord["name"] as string;
		enemySkill = BBSystemHelper.intFromHashObject(enemyRecord[enemySkillKey]);
		enemyCharisma = BBSystemHelper.intFromHashObject(enemyRecord[enemyCharismaKey]);
		enemySkillLabel.text = "" + enemySkill;
		playerSkillLabel.text = "" + playerSkill;
		
		charismaEnemySkillLabel.text = "" + enemyCharisma;
		charismaPlayerSkillLabel.text = "" + playerCharisma;
		
		popupper.popup();
		
		updateOutcome();
	}
	
	public void updateWitsOutcome(){
		if(pickCount == 0){
			// With no pick yet, the note shows the configured instruction text and the comparison
			// label is empty.
			outcomeNote.text = BBConfigManager.instance.stringForKey("battle three randoms");
			outcomeLabel.text = "";
			return;
		}
		
		string comparison = "<";
		string note = BBConfigManager.instance.stringForKey("battle of wits lessthan note");
		
		if(largestPick + playerSkill > enemySkill) {
			comparison = ">";
			note = BBConfigManager.instance.stringForKey("battle of wits win note");
		}
		if(largestPick + playerSkill == enemySkill) {
			comparison = "=";
			note = BBConfigManager.instance.stringForKey("battle of wits equal note");
		}
		
		Debug.Log("note " + note);
		outcomeNote.text = note;
		
		outcomeLabel.text = outcomeTemplate.Replace("<highRoll>", "" + largestPick).Replace("<comparison>", comparison);
	}
	
	public void updateCharismaOutcome(){
		if(charismaPickCount == 0){
			charismaOutcomeNote.text = BBConfigManager.instance.stringForKey("battle three randoms");
			charismaOutcomeLabel.text = "";
			return;
		}
		
		string comparison = "<";
		// Charisma reuses the wits note texts.
		string note = BBConfigManager.instance.stringForKey("battle of wits lessthan note");
		if(largestCharismaPick + playerCharisma > enemyCharisma) {
			comparison = ">";
			note = BBConfigManager.instance.stringForKey("battle of wits win note");
		}
		if(largestCharismaPick + playerCharisma == enemyCharisma) {
			comparison = "=";
			note = BBConfigManager.instance.stringForKey("battle of wits equal note");
		}
		
		charismaOutcomeNote.text = note;
		charismaOutcomeLabel.text = outcomeTemplate.Replace("<highRoll>", "" + largestCharismaPick).Replace("<comparison>", comparison);
	}
	
	public void updateOutcome(){
		updateWitsOutcome();
		updateCharismaOutcome();
		checkWin();
		checkLose();
	}
		
	public void didPickNumber(BBCloneRandomNumberAction pickObject)
	{
		Debug.Log("erm " + pickObject.chosenValue);
		// Each contest ignores picks after its own third pick, independently of the other.
		if(pickCount > 2) return;
		
		pickCount ++;
		
		// Uses the raw spinner value with no bonus, so picks of 2, 5 and 1 leave the best at 5.
		if(pickObject.chosenValue > largestPick){
			largestPick = pickObject.chosenValue;
		}
		updateOutcome();
	}
	
	public void didPickCharismaNumber(BBCloneRandomNumberAction pickObject)
	{
		Debug.Log("erm " + pickObject.chosenValue);
		if(charismaPickCount > 2) return;
		charismaPickCount ++;
		
		if(pickObject.chosenValue > largestCharismaPick){
			largestCharismaPick = pickObject.chosenValue;
		}
		
		updateOutcome();
	}
	
	
	public void checkWin(){
	
		// Both contests must be strictly above the enemy, so a tie in either one blocks the win.
		// For example, wits 4+3 against 6 with charisma 2+2 against 5 gives no win.
		if(largestPick + playerSkill <= enemySkill) return;
		if(largestCharismaPick + playerCharisma <= enemyCharisma) return;
		winLoseButton.SetActive(true);
		winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits win");
		storyLink.pickupLinkItem("WIN");
	}
	
	public void checkLose(){
		// Nothing is lost until all three wits picks are in. After that, a failed wits contest
		// loses at once, whatever charisma shows.
		if(pickCount <= 2) return;
		
		if(pickCount > 2 && largestPick + playerSkill <= enemySkill){
			winLoseButton.SetActive(true);
			winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits lose");
			storyLink.pickupLinkItem("LOSE");
			return;
		}
		// Charisma can lose only once the wits picks are used up without a wits loss, and only
		// after its own third pick.
		if(charismaPickCount <= 2) return;
		
		if(charismaPickCount > 2 && largestCharismaPick + playerCharisma <= enemyCharisma){
			winLoseButton.SetActive(true);
			winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits lose");
			storyLink.pickupLinkItem("LOSE");
			return;
		}
		
		
		
	}
		
	/// <summary>
	/// Unlike the other screens, this closeDown does not call refreshStats on the character.
	/// </summary>
	public void closeDown(){
		popupper.unpop();
		BBMasterLayout theMaster = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
		theMaster.rollDidComplete();
		
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
	}
}
