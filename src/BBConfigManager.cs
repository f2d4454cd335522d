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
	/// Found in the scene on first use; the settings load then.
	/// </summary>
	public static BBConfigManager instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBConfigManager)) as BBConfigManager;
				sharedInstance.loadConfig();
			}
			return sharedInstance;
		}
	}
	
	private void loadConfig()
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
		return BBJSONParser.JsonDecode(settingsFile.text) as Hashtable;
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
	/// Null when the key is absent; numbers come back as text.
	/// </summary>
	public string stringForKey(string key)
	{
		object value = valueForKey(key);
		if (value == null) {
			return null;
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// true or "YES" are true; anything else, or no entry, is false.
	/// </summary>
	public bool boolForKey(string key)
	{
		object value = valueForKey(key);
		if (value is bool) {
			return (bool)value;
		}
		return "YES".Equals(value);
	}
	
	public int intForKey(string key)
	{
		return BBSystemHelper.intFromHashObject(valueForKey(key));
	}
	
	/// <summary>
	/// 0 when the key is absent.
	/// </summary>
	public float floatForKey(string key)
	{
		return Convert.ToSingle(valueForKey(key), CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// The entry's JSON array of texts.
	/// </summary>
	public string[] stringArrayForKey(string key)
	{
		return (string[])((ArrayList)valueForKey(key)).ToArray(typeof(string));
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
		
		return !BBGameController.instance.character.carryingItem(itemID);
	}
	
	public static void openReviewLink()
	{
		Application.OpenURL(instance.stringForKey("reviewLink"));
	}
	
	public static void openMoreBooksLink()
	{
		Application.OpenURL(instance.stringForKey("moreBooksLink"));
	}
}
