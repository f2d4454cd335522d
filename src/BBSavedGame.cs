/*
 * Represents one save slot, stored as the character's archive encoded as JSON in the file
 * "savegames_" plus the slot name, in the documents directory. Writing encodes the character and
 * drops the reference. Reading decodes the file on first access and caches the character.
 */
using System.Collections;

public class BBSavedGame {

	public string saveName;
	BBCharacter character;
	
	public BBSavedGame(string saveGameName) {
		saveName = saveGameName;
		// data load will be done lazily.
		character = null; 
	}
	
	public BBSavedGame(BBCharacter aCharacter, string saveGameName){
	  saveName = saveGameName;
	  character = aCharacter;
	  cacheCharacterToDisk();
	}

	public static void saveGame(BBCharacter aCharacter, string saveGameName){
	  BBSavedGame save = new BBSavedGame (saveGameName);
	  save.character = aCharacter;
	  save.cacheCharacterToDisk();
	}
	
	public void cacheCharacterToDisk(){
		if (character == null) return;
		
		Hashtable archive = character.archiveRepresentation();
		
		BBSystemHelper.saveStringToFile(BBJSONParser.JsonEncode(archive), filepath());
		// Once written, the reference is dropped, so a later savedCharacter() reads the file back
		// into a new object.
		character = null;

	}

 public string filepath(){
  string savePrefix = "savegames_";
  
  string sgDirectory = BBSystemHelper.documentsDirectory();
  return sgDirectory + savePrefix + saveName;
 }


 public BBCharacter savedCharacter(){
  if (character != null) return character; 
	
  string filePath = filepath();
  string dataStruct = BBSystemHelper.stringWithContentsOfFile(filePath);
  // Both a missing file and an empty one mean the slot holds no save.
  if (dataStruct == null) return null;
  if (dataStruct.Length == 0) return null;
  
  Hashtable archivedCharacter = (Hashtable) BBJSONParser.JsonDecode(dataStruct);
  BBCharacter sc = new BBCharacter(archivedCharacter);

  character = sc;
 
  return character;
	}
}
