/*
 * Manages named save slots: an ordered list of save names stored as a JSON array in a
 * "savegameNames" file in the documents directory, plus a count of unused bookmarks kept in
 * PlayerPrefs. Every save goes through saveCharacterWithName, which first adds the character's
 * held bookmarks to that count and clears them, then writes the character through BBSavedGame. It
 * then moves the name to the end of the list and rewrites the names file. Loads read through
 * BBSavedGame; when a slot has no data they fall back to a brand new character, and that fallback
 * clears the list and the bookmark count.
 */
using System;
using System.Collections;
using UnityEngine;

public class BBSaveGamesController {

	/// <summary>
	/// Ordered from oldest to most recently saved. It holds the autosave, step saves and act saves
	/// as well as player bookmarks.
	/// </summary>
	public ArrayList saveGames = new ArrayList();
	public ArrayList unusedBookmarks = new ArrayList();
	
	public BBSaveGamesController() {
		// setup a bunch of save games that will be cached to the phone under Documents directory
		// on bootup this will allow for multiple simultaneous savegames to be loaded.
		// a small inefficiency that increases usability = good things.
		loadSavesFromDisk();
	}
	
	/// <summary>
	/// Only the in-memory list and the stored count are reset; the names file keeps its contents
	/// until the next save rewrites it.
	/// </summary>
	public void clearSaves(){
		saveGames.Clear();
		PlayerPrefs.SetInt("BBUnusedBookmarkCount", 0);
	}
	
	/// <summary>
	/// A missing or empty file leaves the list unchanged; otherwise the decoded names are appended
	/// to what the list already holds.
	/// </summary>
	public void loadSavesFromDisk(){
		string savesFilePath = BBSystemHelper.documentsDirectory() + "savegameNames";
		string dataStruct = BBSystemHelper.stringWithContentsOfFile(savesFilePath);
		if (dataStruct == null) {
			return;
		}
		if (dataStruct.Length < 1){
			return;
		}
		
		ArrayList archivedSaveNames = (ArrayList) BBJSONParser.JsonDecode(dataStruct);
		foreach (string gameName in archivedSaveNames){
			saveGames.Add(gameName);
		}
	}
	
	public void writeSaveGameNamesToDisk(){
		string savesFilePath = BBSystemHelper.documentsDirectory() + "savegameNames";

		BBSystemHelper.saveStringToFile(BBJSONParser.JsonEncode(saveGames),savesFilePath);
	}
	
	
	/// <summary>
	/// Adds the quantities of the items in unusedBookmarks to the stored count.
	/// </summary>
	public void writeBookmarksToDisk(){
		int avail = availableBookmarkCount();
		foreach(BBInventoryItem item in unusedBookmarks){
		   avail += item.quantity;
		}
		
		PlayerPrefs.SetInt("BBUnusedBookmarkCount", avail);
	}
	
	public void autosaveCharacter(BBCharacter theCharacter){
		autosaveCharacter(theCharacter, false);
	}
	
	/// <summary>
	/// With saveStep set, the same state is also written to a per-step slot; for example, step 7
	/// goes to "BBAutosaveBookmarkStep_7".
	/// </summary>
	public void autosaveCharacter(BBCharacter theCharacter, bool saveStep){
			
		 saveCharacterWithName(theCharacter, "BBAutosaveBookmarkNameKey");
		 if (saveStep){
		  saveCharacterWithName(theCharacter, saveNameForBackStep(theCharacter.stepNumber()));
		 }
	}
	
	public static string saveNameForBackStep(int step){
		return "BBAutosaveBookmarkStep_" + step;
	}

	/// <summary>
	/// Banks held bookmarks into the stored pool: a pool of 2 plus a held item of quantity 3 stores
	/// 5. Callers clear the character's bookmarks straight after, so they are counted only once.
	/// </summary>
	public void saveBookmarks(BBCharacter theCharacter){
		ArrayList heldBookmarks = theCharacter.bookmarks();
		
		int avail = availableBookmarkCount();
		foreach(BBInventoryItem item in heldBookmarks){
		   avail += item.quantity;
		}
		
		PlayerPrefs.SetInt("BBUnusedBookmarkCount", avail);		
	}
	
	public void saveCharacterWithName(BBCharacter theCharacter, string saveName){
		saveBookmarks(theCharacter);
		theCharacter.clearBookmarks();
		
		BBSavedGame.saveGame(theCharacter, saveName);
		// Removing before adding moves an existing name to the end, which keeps the list in
		// recency order without duplicates.
		saveGames.Remove(saveName);
		saveGames.Add(saveName);
		
		writeSaveGameNamesToDisk();
	}	
	
	public BBCharacter loadAutosavedCharacter(){
		
		BBCharacter sc = loadSavedCharacter("BBAutosaveBookmarkNameKey");
		if (sc != null){
			return sc;
		} else {
			return brandNewCharacter();
		}
	}
	
	public BBCharacter brandNewCharacter(){
		clearSaves();
		BBCharacter newChar = new BBCharacter();
		return newChar;
	}
	
	
	/// <summary>
	/// A slot with no readable data yields a new character, and brandNewCharacter also clears the
	/// save list and the bookmark count.
	/// </summary>
	public BBCharacter loadSavedCharacter(string saveName){
		BBSavedGame theSave = new BBSavedGame(saveName);
		BBCharacter sc = theSave.savedCharacter();
		if (sc == null){
			return brandNewCharacter();
		} else {
			return sc;
		}
	}
	
	/// <summary>
	/// Filters out the autosave, step saves and act save points, leaving only player-made
	/// bookmarks.
	/// </summary>
	public ArrayList saveGameNames(){
		ArrayList saveGameNames = new ArrayList();
		foreach (string gameName in saveGames){
			if (gameName == "BBAutosaveBookmarkNameKey"){
				continue;
			}
			if (gameName.StartsWith("BBAutosaveBookmarkStep_")){
				continue;
			}
			if (gameName.StartsWith("CloneActSavePointForDeadCharacters")){
				continue;
			}
			
			saveGameNames.Add(gameName);
		}
		
		return saveGameNames;
	}
	
	public int availableBookmarkCount(){
		return PlayerPrefs.GetInt("BBUnusedBookmarkCount", 0);
	}
	
	
	/// <summary>
	/// Returns without spending or saving if hasBookmarks() is false after the clear. Otherwise one
	/// bookmark is taken from the pool, never going below 0, and the character is saved under a
	/// fresh name.
	/// </summary>
	public void useNextBookmarkForCharacter(BBCharacter theCharacter, int displayID){
		// Bookmarks the character holds join the stored pool before one is spent from it.
		saveBookmarks(theCharacter);
		theCharacter.clearBookmarks();
		int availableBookmarks = availableBookmarkCount();
		
		if (!theCharacter.hasBookmarks()){
			return;
		}
		availableBookmarks--;
		if (availableBookmarks < 0) {
			availableBookmarks = 0;
		}
		
		PlayerPrefs.SetInt("BBUnusedBookmarkCount", availableBookmarks);
	
		string bookmarkName = bookmarkNameForCharacter(theCharacter, displayID);
		saveCharacterWithName(theCharacter, bookmarkName);
	}
	
	/// <summary>
	/// Fills the "&lt;insert&gt;" template with the given ID. With clone names enabled, it rereads
	/// the template and fills "&lt;scene&gt;" with the current section's displayID and
	/// "&lt;act&gt;" with the configured act, leaving the argument unused. A taken "Name" becomes
	/// "Name #2", "Name #3" and so on; after "#1000" it falls back to the plain name.
	/// </summary>
	private string bookmarkNameForCharacter(BBCharacter theCharacter, int sectionID){
		
		string bookmarkName = BBConfigManager.instance.stringForKey("bookmark name");
		bookmarkName = bookmarkName.Replace("<insert>", string.Empty + sectionID);
		if (BBConfigManager.instance.boolForKey("use clone bookmark names")){
			bookmarkName = BBConfigManager.instance.stringForKey("bookmark name");
			string actName = BBConfigManager.instance.stringForKey("TrialOfTheCloneAct");
			int sectionNumber = BBGameController.instance.section.displayID; // displayID, not sectionID
			bookmarkName = (bookmarkName.Replace("<scene>", string.Empty + sectionNumber)).Replace("<act>", actName);
		}
		
		int index = 2;
		string indexedName = bookmarkName;
		while (saveGames.Contains(indexedName)){
			indexedName = (bookmarkName + " #" + index);
			index++;
			if (index > 1000) return bookmarkName;
		}
		
		return indexedName;
	}
}
