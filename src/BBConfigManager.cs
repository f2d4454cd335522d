using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's settings and interface strings: Resources/config.json, with the chosen language's
/// file (e.g. Resources/config_fr.json) laid over it. Temporary entries, set by sections and
/// buttons, win over both until resetTempConfig.
/// </summary>
public class BBConfigManager : MonoBehaviour
{
	// The PlayerPrefs key BBGameController reads the language from.
	public const string languageKey = "au.com.tinmangames.language";
	
	private Hashtable config = new Hashtable();
	private Hashtable tempConfig = new Hashtable();
	
	private static BBConfigManager sharedInstance = null;
	
	/// <summary>
	/// Found in the scene on first use, or made when the scene has none; the settings load then.
	/// </summary>
	public static BBConfigManager instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBConfigManager)) as BBConfigManager;
				if (sharedInstance == null) {
					GameObject configObject = new GameObject("BBConfigManager");
					sharedInstance = configObject.AddComponent<BBConfigManager>();
				}
				sharedInstance.loadConfig();
			}
			return sharedInstance;
		}
	}
	
	public void loadConfig()
	{
		config = loadSettings("config");
		
		// Only the keys the language file holds are replaced; the rest stay as in config.json.
		string lang = PlayerPrefs.GetString(languageKey, "en");
		if (lang != "en") {
			foreach (DictionaryEntry entry in loadSettings("config_" + lang)) {
				config[entry.Key] = entry.Value;
			}
		}
	}
	
	private Hashtable loadSettings(string resourceName)
	{
		TextAsset settingsFile = Resources.Load(resourceName) as TextAsset;
		if (settingsFile == null) {
			Debug.Log("CANNOT FIND SETTINGS FILE: " + resourceName);
			return new Hashtable();
		}
		
		Hashtable settings = BBJSONParser.JsonDecode(settingsFile.text) as Hashtable;
		if (settings == null) {
			Debug.Log("SETTINGS FILE IS NOT A JSON OBJECT: " + resourceName);
			return new Hashtable();
		}
		return settings;
	}
	
	/// <summary>
	/// Stores the language where BBGameController reads it, reloads the strings and tells
	/// observers of BBConfigDidUpdate.
	/// </summary>
	public void changeLanguage(string languageCode)
	{
		PlayerPrefs.SetString(languageKey, languageCode);
		loadConfig();
		BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
	}
	
	public void resetTempConfig()
	{
		tempConfig.Clear();
	}
	
	public void addTempConfigEntries(Hashtable entries)
	{
		foreach (DictionaryEntry entry in entries) {
			tempConfig[entry.Key] = entry.Value;
		}
	}
	
	private object valueForKey(string key)
	{
		if (key == null) {
			return null;
		}
		if (tempConfig.ContainsKey(key)) {
			return tempConfig[key];
		}
		return config[key];
	}
	
	/// <summary>
	/// Null when the key is absent; numbers and true/false come back as text.
	/// </summary>
	public string stringForKey(string key)
	{
		object value = valueForKey(key);
		if (value == null) {
			return null;
		}
		if (value is string) {
			return (string)value;
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// true, "YES", "true" or a non-zero number are true; anything else, or no entry, is false.
	/// </summary>
	public bool boolForKey(string key)
	{
		object value = valueForKey(key);
		if (value == null) {
			return false;
		}
		if (value is bool) {
			return (bool)value;
		}
		if (value is string) {
			string text = ((string)value).Trim().ToLowerInvariant();
			return text == "yes" || text == "true" || text == "1";
		}
		return floatForKey(key) != 0;
	}
	
	public int intForKey(string key)
	{
		return BBSystemHelper.intFromHashObject(valueForKey(key));
	}
	
	public float floatForKey(string key)
	{
		object value = valueForKey(key);
		if (value == null || value is bool) {
			return 0;
		}
		float result;
		if (float.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result)) {
			return result;
		}
		return 0;
	}
	
	/// <summary>
	/// A JSON array, or text split at commas; null when the key is absent.
	/// </summary>
	public string[] stringArrayForKey(string key)
	{
		object value = valueForKey(key);
		if (value == null) {
			return null;
		}
		ArrayList list = value as ArrayList;
		if (list == null) {
			return stringForKey(key).Split(new char[] {','});
		}
		string[] result = new string[list.Count];
		for (int i = 0; i < list.Count; i++) {
			result[i] = Convert.ToString(list[i], CultureInfo.InvariantCulture);
		}
		return result;
	}
	
	/// <summary>
	/// True means the content after this filter record, up to the next filter record, is skipped.
	/// The record's value names an item: the content shows only while the character carries it.
	/// "none" (or no value) ends filtering and skips nothing, and so does every filter while free
	/// choice (BBFreeChoiceButtonAction) has the section read in full.
	/// </summary>
	public static bool checkFilter(Hashtable filterRecord)
	{
		string itemID = filterRecord["value"] as string;
		if (itemID == null || itemID == "none" || instance.boolForKey("freeReadModeActive")) {
			return false;
		}
		
		BBCharacter character = BBGameController.instance.character;
		if (character == null) {
			return true;
		}
		return !character.carryingItem(itemID);
	}
	
	public static void openReviewLink()
	{
		openLinkForKey("reviewLink");
	}
	
	public static void openMoreBooksLink()
	{
		openLinkForKey("moreBooksLink");
	}
	
	private static void openLinkForKey(string key)
	{
		string link = instance.stringForKey(key);
		if (link == null) {
			Debug.Log("NO LINK IN SETTINGS: " + key);
			return;
		}
		Application.OpenURL(link);
	}
}
