/*
 * Runs a turn-based fight between the player and the one enemy named by the story link.
 * startCombat reads the player's health and fighting stat, adds weapon and config bonuses, reads
 * the enemy's attack and life values, and starts the player's spinner. Each finished spin arrives
 * in didPickNumber, which routes it to playerAttack or enemyAttack. Each of those applies damage,
 * checks whether the fight is over, and then starts the other side's spinner. The grenade and
 * damage-avoid buttons change health between turns. closeDown spends a weapon charge, writes the
 * remaining health back to inventory and hands control back to the master layout.
 */
using UnityEngine;
using System.Collections;

public class BBCloneBattle : MonoBehaviour
{
	public BBCloneRandomNumberAction playerRandom;
	public BBCloneRandomNumberAction enemyRandom;
	public BBPopupPanelAction popupper;	
	
	public BBFloatyNumber playerHitFloater;
	public BBFloatyNumber enemyHitFloater;
	
	public UILabel playerSkillLabel;
	public BBCloneNumberAnimator playerHealthLabel;
	public UILabel enemyNameLabel;
	public UILabel enemySkillLabel;
	public BBCloneNumberAnimator enemyHealthLabel;
	public UILabel playerAttackLabel;
	public UILabel enemyAttackLabel;
	
	public UILabel playerNote;
	public UILabel enemyNote;
	
	public UILabel winLoseLabel;
	public GameObject winLoseButton;
	
	public GameObject changeWeaponButton;
	
	public GameObject grenadeButton;
	
	public GameObject caterpillerJesusButton;

	/// <summary>
	/// Set in startCombat and used by every later inventory read or change, so startCombat must run
	/// before any button handler.
	/// </summary>
	private BBCharacter character;
	private BBCombatLink storyLink;
	private Hashtable enemyRecord;
	private string enemyID;
	private string outcomeTemplate;
		
	private int enemySkill;
	private int playerSkill;
	
	private int enemyHealth;
	private int playerHealth;
	
	/// <summary>
	/// Holds the full damage of the enemy's latest hit, taken before health is clamped at 0;
	/// doAvoidDamage gives this amount back.
	/// </summary>
	private int jesusDamage;
	
	/// <summary>
	/// Reads the config flag on every call, so the damage-avoid button follows the flag's current
	/// value.
	/// </summary>
	bool isCaterpillerFight()
	{
		if(BBConfigManager.instance.boolForKey("caterpiller jesus combat") == true)
			return true;
		return false;
	}
	
	public void startCombat(BBCombatLink theLink){
		caterpillerJesusButton.SetActive(false);
		grenadeButton.SetActive(false);
		
		character = BBGameController.instance.character;
		
		///Check if the player has more than one weapon:
		if(character.inventoryItemQuantity("hasSeenWeaponChangePopup") == 0){
			// Runs after 0.4 seconds, after popupper.popup() below has been called.
			// showMultiWeaponPopup sets the flag item only when two or more weapons exist, so this
			// is scheduled again each fight until that happens.
			Invoke("showMultiWeaponPopup", 0.4f);
		}
		
		var weapons = character.allItemsOfType("damage");
		// Weapons are items of type "damage", and switching is offered only when there are at
		// least two.
		if(weapons.Count > 1){
			changeWeaponButton.SetActive(true);
		}else{
			changeWeaponButton.SetActive(false);
		}
		
		
		///Grenade button check:
		if(character.inventoryItemQuantity("Grenade") > 0){
			// The grenade button was hidden at the top, so it shows only when at least one Grenade
			// is held.
			grenadeButton.SetActive(true);
		}
		
		playerRandom.reset();
		enemyRandom.reset();
		storyLink = theLink;
		winLoseButton.SetActive(false);
		
		string playerGameID = "health";
		string playerSkillGameID = BBConfigManager.instance.stringForKey("battle of fighting statID");
		
		
		BBInventoryItem playerHealthItem = character.inventoryItem(playerGameID);
		BBInventoryItem playerSkillItem = character.inventoryItem(playerSkillGameID);
		
		if(playerHealthItem == null) {
			Debug.Log("CANNOT FIND GAMEID: " + playerGameID);
			character.dumpInventory();
		}
		// Skill is the stat's quantity plus the equipped item's baseValue plus any
		// temporary_fighting value. For example, 2 + 3 + (-6) gives -1, which is clamped to 0; the
		// clamp applies only when the temporary value is nonzero.
		playerSkill = playerSkillItem.quantity;
		
		BBInventoryItem equippedSkillItem = BBEquipItemAction.equippedItem();
		
		if(equippedSkillItem != null){
			playerSkill += equippedSkillItem.baseValue;
		}
		
		if(BBConfigManager.instance.intForKey("temporary_fighting") != 0){
			playerSkill += BBConfigManager.instance.intForKey("temporary_fighting");
			if(playerSkill < 0) playerSkill = 0;
		}
		playerHealth = playerHealthItem.quantity;
		playerSkillLabel.text = "" + playerSkill;
		
		
		// Only the first enemy in the link is fought.
		enemyID = storyLink.enemies[0] as string;
		enemyRecord = BBGameController.instance.book.gameObjectWithID(enemyID);
		
		if(enemyRecord == null) {
			Debug.Log("CANNOT FIND ENEMY! " + enemyID);
			// If the enemy is missing, the panel never pops up and no spinner starts.
			return;
		}
		
		enemyNameLabel.text = enemyRecord["name"] as string;
		enemySkill = BBSystemHelper.intFromHashObject(enemyRecord["attackValue"]);
		enemyHealth = BBSystemHelper.intFromHashObject(enemyRecord["lifeValue"]);
		enemySkillLabel.text = "" + enemySkill;
		
		popupper.popup();
				
		updateOutcome();
		// The label is reset first so it animates from its reset value to the starting health.
		playerHealthLabel.reset();
		playerHealthLabel.moveToValue(playerHealth);
		
		enemyHealthLabel.reset();
		enemyHealthLabel.moveToValue(enemyHealth);
		
		// The player always attacks first; the enemy spinner stays idle until playerAttack starts
		// it.
		playerRandom.startSpinning();
		
		
		playerAttackLabel.gameObject.SetActive(true);
		playerAttackLabel.text = BBConfigManager.instance.stringForKey("battle of fighting player attack");
		enemyAttackLabel.gameObject.SetActive(false);
		
		if(equippedSkillItem == null){
			// The "<insert>" marker in the configured note is replaced by the weapon's name, or by
			// "Bare hands" when nothing is equipped.
			playerNote.text = BBConfigManager.instance.stringForKey("battle of fighting weapon note").Replace("<insert>", "Bare hands");
		}else{
			playerNote.text = BBConfigManager.instance.stringForKey("battle of fighting weapon note").Replace("<insert>", equippedSkillItem.name);
		}
		enemyNote.text = "";
	}
	
	public void updateOutcome(){
	
	}
		
	public void didPickNumber(BBCloneRandomNumberAction pickObject)
	{
		// Any spinner other than playerRandom is treated as the enemy's.
		if(pickObject == playerRandom){
			playerAttack(pickObject.chosenValue);
		}else{
			enemyAttack(pickObject.chosenValue);
		}
	
	}
	
	public void playerAttack(int rollValue){
		
		// Weapon switching closes from the first roll on, since nothing shown turns it back on;
		// the damage-avoid button returns only after a later enemy hit.
		caterpillerJesusButton.SetActive(false);
		changeWeaponButton.SetActive(false);
		
		/// Player Attacks!
		int totalValue = rollValue + playerSkill;
		
		// Damage is roll plus skill. A roll of 4 with skill 3 takes an enemy at 5 to -2, which is
		// clamped to 0 below, and checkWin then ends the fight.
		enemyHealth = enemyHealth - totalValue;
		
		if(enemyHealth < 0) enemyHealth = 0;
		
		enemyHitFloater.makeNewFloaty("-" + totalValue);
		enemyHealthLabel.moveToValue(enemyHealth);
		
		//check for win...
		if(checkWin() == true) return;
		
		// The enemy's turn starts only if the enemy survived, so after a win no spinner is left
		// running.
		enemyRandom.reset();
		enemyRandom.startSpinning();
		
		playerAttackLabel.gameObject.SetActive(false);
		enemyAttackLabel.gameObject.SetActive(true);
	}

	public void enemyAttack(int rollValue){
		/// Enemy player attacks!
		int totalValue = rollValue + enemySkill;
		
		// Uses the same formula with the enemy's attackValue; for example, a roll of 2 with attack
		// 4 costs 6 health.
		playerHealth = playerHealth - totalValue;
		
		jesusDamage = totalValue;
		
		if(playerHealth < 0) playerHealth = 0;
		
		playerHitFloater.makeNewFloaty("-" + totalValue);
		playerHealthLabel.moveToValue(playerHealth);
		
		//check for lose...
		if(checkLose() == true) return;
		
		playerRandom.reset();
		playerRandom.startSpinning();
		
		playerAttackLabel.gameObject.SetActive(true);
		enemyAttackLabel.gameObject.SetActive(false);
		
		// Offered only after a hit that dealt damage without ending the fight, and only in fights
		// flagged by config. It is hidden again as soon as the player rolls.
		if(totalValue > 0 && isCaterpillerFight() == true){
			caterpillerJesusButton.SetActive(true);
		}
	}

	
	/// <summary>
	/// Ends the fight when enemy health is 0 or below: it hides every action button, shows the win
	/// text and button, and picks up the link's WIN item. Returning true tells the caller to stop
	/// the turn flow.
	/// </summary>
	public bool checkWin(){
		if(enemyHealth > 0) return false;
		playerNote.text = "";
		enemyNote.text = "";
		
		grenadeButton.SetActive(false);
		changeWeaponButton.SetActive(false);
		caterpillerJesusButton.SetActive(false);
		
		winLoseButton.SetActive(true);
		winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits win");
		storyLink.pickupLinkItem("WIN");
		
		playerAttackLabel.gameObject.SetActive(false);
		enemyAttackLabel.gameObject.SetActive(true);
		enemyAttackLabel.text = BBConfigManager.instance.stringForKey("battle of fighting enemy lose");
		
		
		return true;
	}

	/// <summary>
	/// Mirrors checkWin for the player: at 0 health it shows the lose text and picks up LOSE. The
	/// damage-avoid button needs no hiding here, because enemyAttack returns before turning it on.
	/// </summary>
	public bool checkLose(){
		if(playerHealth > 0) return false;
		playerNote.text = "";
		enemyNote.text = "";
		
		winLoseButton.SetActive(true);
		
		grenadeButton.SetActive(false);
		changeWeaponButton.SetActive(false);
		
		
		winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits lose");
		storyLink.pickupLinkItem("LOSE");
		
		enemyAttackLabel.gameObject.SetActive(false);
		playerAttackLabel.gameObject.SetActive(true);
		playerAttackLabel.text = BBConfigManager.instance.stringForKey("battle of fighting player lose");
		
		return true;
	}


	
	public void disableSpinners(){
		playerRandom.disable();
		enemyRandom.disable();
	}
	
	public void speedFight(){
	
	}
	
	/// <summary>
	/// A charge is spent only when the weapon has charges left. If charges are 0 afterwards,
	/// whether just spent or already 0, noMoreWeaponPopup runs half a second later.
	/// </summary>
	public void closeDown(){
		
		BBInventoryItem weapon = BBEquipItemAction.equippedItem();
		if(weapon != null){
			if(weapon.charges > 0){
				weapon.charges = weapon.charges - 1;
			}
			if(weapon.charges == 0){
				Invoke("noMoreWeaponPopup", 0.5f);
			}
		}
		
		BBInventoryItem playerHealthItem = character.inventoryItem("health");
		// Writes the fight's final health back to the character's health item.
		playerHealthItem.resetQuantity(playerHealth);
	
		popupper.unpop();
		// Finds the master layout by tag on each call and tells it the roll is complete, then asks
		// for the background crossfade.
		BBMasterLayout theMaster = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
		theMaster.rollDidComplete();
		
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
		
		BBGameController.instance.character.refreshStats();		
	}
	
	/// <summary>
	/// Spends one grenade for a fixed 3 damage that skips the roll. The result is not clamped at 0
	/// here, and checkWin treats any value at or below 0 as a win; on a win both spinners are
	/// reset.
	/// </summary>
	public void useGrenade()
	{
		changeWeaponButton.SetActive(false);
		Debug.Log("BOOM! Grenade!");
		//remove grenade:
		character.dropItemWithID("Grenade", 1);
		
		enemyHealth = enemyHealth - 3;
		
		enemyHitFloater.makeNewFloaty("BOOM! -3!");
		enemyHealthLabel.moveToValue(enemyHealth);
		
		grenadeButton.SetActive(false);
		
		if(checkWin() == true){
			playerRandom.reset();
			enemyRandom.reset();
		}
	}

	public void avoidDamage(){
		
		// Needs at least one Wits, otherwise a one-button notice is shown instead. The popup calls
		// its button actions by method name on this object.
		if(character.inventoryItemQuantity("Wits") < 1){
			BBUIPopupPanel.sharedPopupPanel.setPopupContents( BBConfigManager.instance.stringForKey("battle of fighting jesus nowits popup") );
			BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
			
			BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("battle of fighting jesus nowits ok") );
	
			BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "nop", this.gameObject);
			
			BBUIPopupPanel.sharedPopupPanel.showPopup();
			return;
		}
	
	
		BBUIPopupPanel.sharedPopupPanel.setPopupContents( BBConfigManager.instance.stringForKey("battle of fighting jesus popup") );
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 2;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("battle of fighting jesus ok") );
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("battle of fighting jesus no") );

		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "doAvoidDamage", this.gameObject);
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(1, "nop", this.gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();

	}
	
	/// <summary>
	/// Spends one Wits and adds the last enemy hit back to health. For example, a 6-damage hit that
	/// took health from 10 to 4 is undone, giving 10 again.
	/// </summary>
	public void doAvoidDamage(){
		
		//decrease wits:
		character.dropItemWithID("Wits", 1);
		
		
		playerHealth = playerHealth + jesusDamage;
		playerHitFloater.makeNewFloaty("+" + jesusDamage);
		playerHealthLabel.moveToValue(playerHealth);
		
		caterpillerJesusButton.SetActive(false);
		
	}
	
	public void showMultiWeaponPopup(){
		// Counts weapons again when the delayed call runs, then records the seen-flag item so
		// startCombat stops scheduling this popup.
		var weapons = character.allItemsOfType("damage");
		if(weapons.Count < 2) return;
	
		BBUIPopupPanel.sharedPopupPanel.setPopupContents( BBConfigManager.instance.stringForKey("battle of fighting change weapon popup") );
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("battle of fighting change weapon ok") );

		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "nop", this.gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
		
		character.pickupItemWithID("hasSeenWeaponChangePopup", 1);
		
	}
	
	/// <summary>
	/// Shows the part of the weapon's name before the first colon, so "Blaster: 3 shots" becomes
	/// "Blaster". It then drops the weapon and equips BasicPlasmaster. It reads the equipped item
	/// at call time, so the item equipped after the 0.5 second delay is the one dropped.
	/// </summary>
	public void noMoreWeaponPopup(){
		var weapon = BBEquipItemAction.equippedItem();
		
		string[] nameParts = weapon.name.Split(":"[0]);
		string weaponName = nameParts[0].Trim();
		
		BBUIPopupPanel.sharedPopupPanel.setPopupContents( BBConfigManager.instance.stringForKey("no charges left note").Replace("<insert>", weaponName ));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("no charges left ok") );

		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "nop", this.gameObject);
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	
		character.dropItem(weapon);
		BBEquipItemAction.equipItemWithID("BasicPlasmaster");
	}
}
