/*
 * Tracks the player's collected item counts and the two achievement lists read from the game book,
 * and decides when achievements are earned. All counts live in one hashtable keyed by ID. Gaining
 * an achievement adds 1 to both its "ACH" key and its gameID, then writes the table as JSON to a
 * file. Flags make items and achievements load once each, from Start or from the first use of
 * instance, with items first so that saved gains are seen. Pickups, dice rolls and image views
 * feed in counts and then rescan the item achievements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBAchievementController : MonoBehaviour {
	
	public bool testMode;
	public BBBook theBook;
	private bool didLoad = false;
	private bool didLoadItems = false;

	public string gameCenterPrefix = "HOH_";
	
	private List<BBAchievement> itemAchievements = new List<BBAchievement>();
	private List<BBAchievement> imageAchievements = new List<BBAchievement>();
	
	/// <summary>
	/// Values are boxed ints that readers cast with (int); loadItems converts decoded JSON values
	/// for this reason.
	/// </summary>
	private Hashtable allItemsCollected = new Hashtable();
	
	public float achievementSpriteScaleFactor = 0.5f;

	static private BBAchievementController sharedInstance = null;

	/// <summary>
	/// The first access also loads items and then achievements, so code that runs before Start
	/// still sees loaded data; it returns null when the scene has none.
	/// </summary>
	static public BBAchievementController instance {
	    get {
	        if (sharedInstance == null) {
	            sharedInstance = FindObjectOfType(typeof(BBAchievementController)) as BBAchievementController;
	 
	            if (sharedInstance == null)
	            {
	                Debug.Log("Could not locate a BBAchievementController object. You have to have exactly one BBAchievementController in the scene.");
					return null;
	            }
	            
	            sharedInstance.loadItems();
				sharedInstance.loadAchievements();
	        } 
		
	        return sharedInstance;
	    }
	}
	
	public void Start() {
		loadItems();
		loadAchievements();
		BBNotificationServer.instance.addObserver(gameObject, "BBGameSaveNotification");
	}
	
	/// <summary>
	/// Acts only for level index 1, and only when gameCenterPrefix is not empty.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		if (level != 1) {
			return;
		}	
		if (gameCenterPrefix == string.Empty) {
			return;
		}
		startGamecenter();
	}
	
	public void startGamecenter() {
		
	}
	
	/// <summary>
	/// The character is null, so the classic-win achievement cannot be gained through this call.
	/// </summary>
	public void initialCheckForAchievements() {
		checkItemAchievements(null);
	}
	
	/// <summary>
	/// Records of type "achievement" go to itemAchievements, which checkItemAchievements tests
	/// against counts. Records of type "imageAchievement" go to imageAchievements and are gained
	/// only by explicit calls.
	/// </summary>
	public void loadAchievements () {
		if (didLoad == true) {
			return;
		}
		didLoad = true;
		
		// With no book set in the inspector, the book named by the config key "gamebookPrefix" is
		// used.
		if (theBook == null) {
			string prefix = BBConfigManager.instance.stringForKey("gamebookPrefix");
			theBook = BBGameController.bookWithName(prefix);
		}
		
		ArrayList achievementHashes = theBook.gameObjectsOfType("achievement");
		foreach (Hashtable record in achievementHashes) {
			BBAchievement newAchievement = new BBAchievement(record);
			itemAchievements.Add(newAchievement);
			
			// Relies on loadItems having run first, so that saved "ACH" keys are already in the
			// table.
			if (hasGainedAchievement(newAchievement)) {
				submitToGameCenter(newAchievement);
			}
		}
		
		ArrayList imageAchievementHashes = theBook.gameObjectsOfType("imageAchievement");
		foreach (Hashtable record in imageAchievementHashes) {
		
			BBAchievement newAchievement = new BBAchievement(record);
			imageAchievements.Add(newAchievement);
			
			if (hasGainedAchievement(newAchievement)) {
				submitToGameCenter(newAchievement);
			}
		}
	}
	
	public void submitToGameCenter(BBAchievement newAchievement) {
	}
	
	public void loadGameCenterProgress () {
		StartCoroutine(loadProgress());
	}
	
	/// <summary>
	/// Reads comma-separated Game Center IDs from PlayerPrefs and marks each one gained without a
	/// popup, yielding a frame after every five. A saved string shorter than 2 characters counts as
	/// empty.
	/// </summary>
	IEnumerator loadProgress () {
		string bigList = PlayerPrefs.GetString("BBGameCenterAchievementsGained");
		if (bigList == null || bigList.Length < 2) {
			yield break;
		}
		
		string[] tokens = bigList.Split(","[0]);
		int count = 0;
		foreach (string token in tokens) {
			BBAchievement achieve = achievementWithGameCenterID(token);
			if (achieve == null) {
				Debug.Log("BAD GCID: " + token);
				continue;
			}
		
			gainAchievement(achieve, false, null);
			count++;
			if (count ==5) {
				count = 0;
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Example: results 6,6,6,1 give luckyCount 3, which gains the lucky achievement; the single 1
	/// is not enough. At least three matching dice are needed, and entries must be ints.
	/// </summary>
	public void diceDidRollWithResults(ArrayList results) {
		string luckyGuy = BBConfigManager.instance.stringForKey("luckyRollerAchievementGameID");
		string unluckyGuy = BBConfigManager.instance.stringForKey("unluckyRollerAchievementGameID");
		
		// These are gameIDs, which gainAchievement also increments, so the string overload finds
		// them.
		if (hasGainedAchievement(luckyGuy) && hasGainedAchievement(unluckyGuy)) {
			return;
		}
		
		int luckyCount = 0;
		int unluckyCount = 0;
		
		foreach (int die in results) {
			if (die == 6) { luckyCount++; }
			if (die == 1) { unluckyCount++; }
		}
		
		if (luckyCount > 2) {
			gainAchievementWithID(luckyGuy, true);
		}
		
		if (unluckyCount > 2) {
			gainAchievementWithID(unluckyGuy, true);
		}
	}
	
	public void didPickup( BBInventoryItem pickupItem, BBCharacter character) {
		incrementItem(pickupItem.gameID, pickupItem.quantity);
		checkItemAchievements(character);
	}
	
	/// <summary>
	/// The first call stores quantity and later calls add to it: 2 then 3 gives 5.
	/// </summary>
	public void incrementItem(string gameID, int quantity) {
		if (allItemsCollected.ContainsKey(gameID) == false) {
			allItemsCollected[gameID] = quantity;
		}
		else {
			int currentTotal = (int)allItemsCollected[gameID];
			currentTotal = currentTotal+quantity;
			allItemsCollected[gameID] = currentTotal;
		}
	}
	
	public void saveItems () {
		string jsonString = BBJSONParser.JsonEncode(allItemsCollected);
		BBSystemHelper.saveStringToFile(jsonString, filepath());
	}
	
	public void loadItems() {
		if (didLoadItems == true) {
			return;
		}
		didLoadItems = true;
		
		string jsonString = BBSystemHelper.stringWithContentsOfFile(filepath());
		if (jsonString == null) {
			return;
		}
		
		// Assumes the top-level JSON is an object; its keys are merged into the table, overwriting
		// any existing ones.
		Hashtable itemTable = (Hashtable)BBJSONParser.JsonDecode(jsonString);
		
		foreach (string key in itemTable.Keys) {
			allItemsCollected[key] = BBSystemHelper.intFromHashObject(itemTable[key]);
		}
	}
	
	/// <summary>
	/// Ascending by achievementID, for List.Sort.
	/// </summary>
	static int compareAchievementIDs(BBAchievement a, BBAchievement b) {
		if (a.achievementID > b.achievementID) {
			return 1;
		}
		else if (a.achievementID < b.achievementID) {
			return -1;
		}
		return 0;
	}
	
	public List<BBAchievement> imageAchievementList() {
		// Sorts the stored list in place and returns it, so callers hold the controller's own
		// list.
		imageAchievements.Sort(compareAchievementIDs);
		return imageAchievements;
	}
	
	/// <summary>
	/// With "autoSortAchievements" set, the list comes back sorted by ID. Otherwise it follows the
	/// comma-separated gameIDs in "achievementOrder", untrimmed. Unknown IDs are dropped, and
	/// achievements not named are left out.
	/// </summary>
	public List<BBAchievement> itemAchievementList() {
	
		if (BBConfigManager.instance.boolForKey("autoSortAchievements")) {
			itemAchievements.Sort(compareAchievementIDs);
			return itemAchievements;
		}
		
		List<BBAchievement> iaOut = new List<BBAchievement>(); 
		string theOrder = BBConfigManager.instance.stringForKey("achievementOrder");
		string[] tokens = theOrder.Split(","[0]);
		foreach (string token in tokens) {
			BBAchievement anAchievement = achievementWithGameID(token);
			if (anAchievement != null) { 
				iaOut.Add(anAchievement);
			}
		}
		return iaOut;
	}
		
	public string filepath() {
		string baseName = "allItemsWithCounts";	
		
		// Plain concatenation: no separator is added between the directory and the name.
		string filepath = BBSystemHelper.documentsDirectory() + baseName;
		return filepath;
	}
	
	/// <summary>
	/// gainAchievement skips achievements already gained, so rescanning on every pickup shows each
	/// popup only once. In testMode every check reports gained, so nothing new is recorded.
	/// </summary>
	public void checkItemAchievements(BBCharacter character) {
		foreach (BBAchievement testAchievement in itemAchievements) {
			if (testAchievement.didGainAchievement(allItemsCollected)) {
				gainAchievement(testAchievement, true, character);
			}
		}
	}
	
	public void gainAchievement(BBAchievement achievementToGain, bool doShowPopup, BBCharacter character) {
		if (hasGainedAchievement(BBAchievement.idKeyWithAchievement(achievementToGain))) {
			return;
		}
		
		// The classic-win achievement needs a character with a nonzero "DifficultyLevelClassic"
		// count. Without one nothing is recorded, so it can still be gained later.
		if (achievementToGain.gameID == 
				BBConfigManager.instance.stringForKey("classicWinAchievementGameID")) {
			if (character == null) {
				return;
			}
			if (character.inventoryItemQuantity("DifficultyLevelClassic") == 0) {
				return;
			}			
		}
		
		
		
		// The "ACH" key is what marks the achievement gained. The gameID count lets other
		// achievements list it as required, and lets string lookups such as diceDidRollWithResults
		// find it.
		incrementItem(BBAchievement.idKeyWithAchievement(achievementToGain),1);
		incrementItem(achievementToGain.gameID,1);
		
		if (doShowPopup == true) {
			
			BBAchievementPopup.popupWithAchievement(achievementToGain.gameID);
		}
		submitToGameCenter(achievementToGain);
		
		BBGameSaveNotification();
	}
	
	/// <summary>
	/// Only the first image achievement with a matching imageRequired is gained. Item achievements
	/// are rescanned either way, so chained achievements fire.
	/// </summary>
	public void gainAchievementWithImage(string imageName) {
		foreach (BBAchievement testAchievement in imageAchievements) {
			if (testAchievement.imageRequired == imageName) {
				gainAchievement(testAchievement, false, null);
				checkItemAchievements(null);
				return;
			}
		}
		checkItemAchievements(null);
	}
	
	public int itemCount(string gameID) {
		if (allItemsCollected.ContainsKey(gameID) == false) {
			return 0;
		}
		int count = (int)allItemsCollected[gameID];
		return count;
	}
	
	/// <summary>
	/// Works like gainAchievementWithImage, but matches on gameID.
	/// </summary>
	public void gainImageAchievementWithID(string imageID) {
		Debug.Log("gain image achieve " + imageID);
		
		foreach (BBAchievement testAchievement in imageAchievements) {
			if (testAchievement.gameID == imageID) {
				gainAchievement(testAchievement, false, null);
				checkItemAchievements(null);
				return;
			}
		}
		checkItemAchievements(null);	
	}
	
	public void BBGameSaveNotification() {
		saveItems();
	}
	
	public bool hasGainedAchievement(BBAchievement achievement) {
		return hasGainedAchievement(BBAchievement.idKeyWithAchievement(achievement));
	}
	
	/// <summary>
	/// True when the stored count is above 0; testMode makes it true for any ID.
	/// </summary>
	public bool hasGainedAchievement(string gameID) {
		if (testMode) {
			return true;
		}
		
		if (allItemsCollected.ContainsKey(gameID) == false) {
			return false;
		}
		
		int count = (int)allItemsCollected[gameID];
		if (count > 0) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Searches item achievements only; an unknown ID does nothing.
	/// </summary>
	public void gainAchievementWithID(string achievementID, bool doShowPopup) {
		foreach (BBAchievement testAchievement in itemAchievements) {
			if (testAchievement.gameID == achievementID) {
				gainAchievement(testAchievement, doShowPopup, null);
				return;
			}
		}
		
	}
	
	/// <summary>
	/// Item achievements are searched first, so an item achievement wins when a gameID appears in
	/// both lists.
	/// </summary>
	public BBAchievement achievementWithGameID(string gameID) {
		foreach (BBAchievement testAchievement in itemAchievements) {
			if (testAchievement.gameID == gameID) {
				
				return testAchievement;
			}
		}
	
		foreach (BBAchievement testAchievement in imageAchievements) {
			if (testAchievement.gameID == gameID) {	
				return testAchievement;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Removes the prefix wherever it occurs and parses the rest: with "HOH_", "HOH_12" gives 12.
	/// Text that does not parse returns null.
	/// </summary>
	public BBAchievement achievementWithGameCenterID(string gameCenterID) {
		string chopped = gameCenterID.Replace(gameCenterPrefix, string.Empty);
		
		int gcInt;
		bool parseSuccessful = int.TryParse(chopped, out gcInt);
		if (parseSuccessful == false) {
			Debug.Log("parse failed");
			return null;
		}
		
		foreach (BBAchievement testAchievement in itemAchievements) {
			if (testAchievement.achievementID == gcInt) {
				
				return testAchievement;
			}
		}
	
		foreach (BBAchievement testAchievement in imageAchievements) {
			if (testAchievement.achievementID == gcInt) {	
				return testAchievement;
			}
		}
		
		return null;
	}
	

}
