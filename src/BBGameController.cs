/*
 * Keeps the game's current book, character and section in one scene object that survives scene
 * loads and is found lazily through the static instance property. Books are cached in a hashtable
 * keyed by a language-prefixed name, and the static loaders fill that cache and point the
 * controller at a book. Awake creates the save controller and subscribes to the save notification,
 * which quitting or pausing posts, so those events end in autoSave unless nonGameBook is set.
 * Navigation always goes through changeSection, which attaches the book to the character, swaps in
 * the new section and, for game books, applies it to the character.
 */
using UnityEngine;
using System.Collections;

public class BBGameController : MonoBehaviour {

	/// <summary>
	/// Filled on the first read of instance; while no controller is found it stays null and each
	/// later read searches again.
	/// </summary>
	static BBGameController sharedInstance = null;
	public string 				bookName;

	public bool						nonGameBook; 	// for teh credits, or storydump.
	
	public BBBook 				book;
	public BBCharacter 			character;
	public BBSection 			section;
	public BBSaveGamesController	saveGameController;
	/// <summary>
	/// Real time of the previous profileMark call; zero before the first one.
	/// </summary>
	public float						lastMarkerTime;
	
	/// <summary>
	/// Maps a language-prefixed book name, such as "de_" plus the configured prefix, to its loaded
	/// BBBook.
	/// </summary>
	public Hashtable books = new Hashtable();
	
	/// <summary>
	/// Returns null and logs when the scene has no controller, so every static method below needs
	/// one to be present.
	/// </summary>
	public static BBGameController instance { 
		get{ 
			if (sharedInstance == null){
				sharedInstance = FindObjectOfType(typeof(BBGameController)) as BBGameController;
				if (sharedInstance == null){
					Debug.Log("Could not locate a BBGameController object. You have to have exactly one BBGameController in the scene.");
				}
			}
			return sharedInstance;
		}
	}
	

	/// <summary>
	/// Logs the real time elapsed since the last mark, shown as 0 below 0.0001 s. For example, a
	/// previous mark at 2.50 and a call at 2.75 logs a delta of 0.25.
	/// </summary>
	public void profileMark(string name){
		float delta = Time.realtimeSinceStartup - lastMarkerTime;
		if (delta < 0.0001f) {
		  delta = 0f;
		}
		
		Debug.Log("mark:"+ lastMarkerTime+"==>"+delta+ " -> "+ name);
		
		lastMarkerTime = Time.realtimeSinceStartup; 
	}
	
	  void OnApplicationQuit(){
		BBNotificationServer.instance.postNotification("BBGameSaveNotification");
			 
	  }

	  /// <summary>
	  /// The flag is not checked, so both pausing and resuming post a save.
	  /// </summary>
	  void OnApplicationPause(bool paused){
		BBNotificationServer.instance.postNotification("BBGameSaveNotification");
	  }	
	
	
	/// <summary>
	/// Always builds a new BBBook and overwrites the cached entry, but it does not assign it to
	/// book.
	/// </summary>
	public static void reloadMainBook(){
		Debug.Log("RELOAD MAIN BOOK -------------------------------------------->");
      	BBGameController controller = BBGameController.instance;
		
		// Any language other than "en" prefixes the name, so "fr" with the prefix "story" caches
		// the book under "fr_story".
		string lang = PlayerPrefs.GetString("au.com.tinmangames.language", "en");
		if (lang != "en"){
			controller.bookName = lang + "_" + BBConfigManager.instance.stringForKey("gamebookPrefix");
		} else {
  			controller.bookName = BBConfigManager.instance.stringForKey("gamebookPrefix");
		}
      	BBBook newBook = new BBBook(controller.bookName);
		Debug.Log("cacheing book as " + controller.bookName);
		controller.books[controller.bookName] = newBook;
	}
	
	public static void clearCache(){
      	BBGameController controller = BBGameController.instance;
		controller.books.Clear();
	}
	
	/// <summary>
	/// Sets the controller's bookName to the language-prefixed name as a side effect. It loads and
	/// caches the book only on a cache miss, then returns the cached object.
	/// </summary>
	public static BBBook bookWithName(string bookName){
      	BBGameController controller = BBGameController.instance;
		string lang = PlayerPrefs.GetString("au.com.tinmangames.language", "en");
		Debug.Log("bookWithName: " + bookName + " language " + lang);
		if (lang != "en"){
			instance.bookName = lang + "_" +  bookName;
		} else {
			instance.bookName = bookName;
		}
		if (!controller.books.ContainsKey(controller.bookName)){
			Debug.Log("CANNOT FIND BOOK IN CACHE. LOADING NEW ONE. " + instance.bookName);
      		BBBook newBook = new BBBook(instance.bookName);
			controller.books[instance.bookName] = newBook;
		} else {
			Debug.Log("BOOK IS CACHED, RETURNING CACHED VERSION.");
		}
		return controller.books[instance.bookName] as BBBook;
	}
	
	/// <summary>
	/// The save controller reads the stored save names while it is being constructed. The observer
	/// is registered by the name of the BBGameSaveNotification method below.
	/// </summary>
	void Awake(){
		DontDestroyOnLoad(gameObject);
		saveGameController = new BBSaveGamesController();
		BBNotificationServer.instance.addObserver(gameObject,"BBGameSaveNotification");
	}
	
    /// <summary>
    /// Clearing nonGameBook lets saves and character changes happen again after a credits or
    /// story-dump book.
    /// </summary>
    public static void loadMainBook(){
		Debug.Log("LOAD MAIN BOOK -------------------------------------------->");
      	BBBook newBook = bookWithName(BBConfigManager.instance.stringForKey("gamebookPrefix"));
      	instance.book = newBook;
		instance.nonGameBook = false;
	}
	
		
	public void  BBGameSaveNotification(){		 
  	  if (nonGameBook) return; // for the credits that don't want to save.
	  autoSave();
	}
	
	// Landmarks
	
	public void loadCharacter(){
		// When no autosave loads, the save controller returns a new character and clears its save
		// list.
		character = saveGameController.loadAutosavedCharacter();
	}
	
	/// <summary>
	/// Counts only player-named saves, because saveGameNames filters out the autosave, step saves
	/// and act saves.
	/// </summary>
	public bool hasPlacedBookmarks(){
		// See if the player has placed any landmarks.
		if (saveGameController.saveGameNames().Count > 0){
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The last name is the most recent save, since saving moves a name to the end. Callers need
	/// hasPlacedBookmarks() to be true, because an empty list would index -1.
	/// </summary>
	public void loadLastBookmark(){
		ArrayList saveGameList = saveGameController.saveGameNames();
		loadSavedGame((string) saveGameList[saveGameList.Count - 1]);
	}
	
	
	public void loadSavedGame(string theName){
		// This calls loadCurrentCharacterSection.
    	BBCharacter newChar = 	saveGameController.loadSavedCharacter(theName);	
		character = newChar;
		loadCurrentCharacterSection();	
	}
		
	/// <summary>
	/// Non-game books always open at section 1, whatever the character's saved position.
	/// </summary>
	public void loadCurrentCharacterSection(){
      	if (character == null) loadCharacter();
	
		if (nonGameBook){
      	  changeSection(1);
	  	  return;
		}
    	
		changeSection(character.currentSectionID);
	}
	
	/// <summary>
	/// Reloads the step save one before the current step; for example, step 5 loads
	/// "BBAutosaveBookmarkStep_4". The autosave passes false, so no step save is written. At step 1
	/// or below nothing happens.
	/// </summary>
	public void goBackOneStep(){
		int stepNumber = character.stepNumber();
		if (stepNumber > 1){
			loadSavedGame(BBSaveGamesController.saveNameForBackStep(stepNumber - 1));
			character.purgeTemporaryItems(0);
			saveGameController.autosaveCharacter(character, false);	
		}
	}
	
	public void goBackPrePsychic(){
		loadSavedGame("CloneActSavePointForDeadCharacters9");
		character.purgeTemporaryItems(0);
		saveGameController.autosaveCharacter(character, false);	
	}
	
	/// <summary>
	/// Checks run in rising act order, so the highest flag held wins: a character holding both
	/// MadeItToAct3 and MadeItToAct4 loads the act4 save. With none of the flags it loads act2.
	/// </summary>
	public void goToLastAct(){
		string saveGameName = "CloneActSavePointForDeadCharactersact2";
		
		if (character.inventoryItemQuantity("MadeItToAct3") > 0) {
			saveGameName = "CloneActSavePointForDeadCharactersact3";
		}
		if (character.inventoryItemQuantity("MadeItToAct4") > 0) {
			saveGameName = "CloneActSavePointForDeadCharactersact4";
		}
		if (character.inventoryItemQuantity("MadeItToAct5") > 0) {
			saveGameName = "CloneActSavePointForDeadCharactersact5";
		}
		
		loadSavedGame(saveGameName);
		
		character.purgeTemporaryItems(0);
		saveGameController.autosaveCharacter(character, false);	
		
	}
	
	public void autoSave(){
		saveGameController.autosaveCharacter(character, true); // true to save a step as well.
		BBAchievementController.instance.saveItems(); // just when we're saving the game


	}
	
	/// <summary>
	/// The fresh character is non-null, so loadCurrentCharacterSection skips loading an autosave
	/// and goes straight to its current section.
	/// </summary>
	public void resetCharacter(){
		character = new BBCharacter();
		saveGameController.clearSaves();
		loadCurrentCharacterSection();
	}
	
	public bool deadPlayer(){
		
		return character.isDead();
	}
	
	public void changeSection(int newSectionNumber){
		changeSection(newSectionNumber, true);
	}
	
	/// <summary>
	/// character.book is set before the null check, so it may become null. Section -1 is death, and
	/// it never looks up a section. Pass false to show a section without changing the character.
	/// </summary>
	public void changeSection(int newSectionNumber, bool doModifyCharacter){

		character.book = book;
		
		if (book == null) {
			return;
		}
		
		if (newSectionNumber == -1){ // DEATH!
			if (doModifyCharacter && !nonGameBook){
				character.die();
				autoSave();
			}
			
			return;
		}
		section = book.sectionWithID(newSectionNumber);	
		
		if (doModifyCharacter && !nonGameBook){
			character.modifyWithSection(section);
		}
	}

}
