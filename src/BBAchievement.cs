/*
 * Builds one achievement from a hashtable record and decides whether it has been earned, given a
 * table that maps item IDs to counts. An achievement counts as gained if the table already holds
 * its "ACH"-prefixed key. Otherwise, with no required IDs, its own gameID only has to be present.
 * Otherwise every required ID must be present with a count of at least count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBAchievement
{
	/// <summary>
	/// Stays -1 when the record has no "gameCenterID", and the key then becomes "ACH-1".
	/// </summary>
	public int achievementID = -1;
	public string wallImage;
	public string description;
	public string gameID;
	public string imageRequired;
	private List<string> gameIDsRequired = new List<string>();
	public bool gainedAchievement; 
	/// <summary>
	/// The lowest count each required ID must reach; only the required-ID path in
	/// didGainAchievement uses it.
	/// </summary>
	public int count = 1;
	
	public BBAchievement (Hashtable record) {
		
		if (record["gameCenterID"] != null) {
			achievementID = BBSystemHelper.intFromHashObject(record["gameCenterID"]);
		}

		ArrayList required = record["required"] as ArrayList;
		
		if (required != null) {
			// Each entry is cast to string, so a non-string entry in "required" throws
			// InvalidCastException.
			foreach (string reqObject in required) {
				gameIDsRequired.Add(reqObject);
			}
		}

		// Image achievements take their image from "file", and fall back to "image" only when
		// "file" is missing.
		if (record["type"] as string == "imageAchievement") { 
			imageRequired = record["file"] as string;
			if (imageRequired == null && record["image"] != null) {
				imageRequired = record["image"] as string;
			}
		}
		wallImage = record["thumbnail"] as string;
		description = record["name"] as string;
		gainedAchievement = false;
		gameID = record["gameID"] as string;
		
		if (record.ContainsKey("count")) {
			count = BBSystemHelper.intFromHashObject(record["count"]);
		}
	}
	
	public void dump() {
		Debug.Log("id:" + achievementID + " desc:" + description + " required:" + imageRequired + " thumb:" + wallImage); 
	}
	
	public string shortName () {
		// Returns the text before the first ':', so "Sword: found it" gives "Sword"; with no colon
		// the whole description comes back.
		string[] splits = description.Split(":"[0]);
		return splits[0];
	}
	
	public static string idKeyWithAchievement (BBAchievement anAchievement) {
		return "ACH" + anAchievement.achievementID;
	}
	
	public static string idKeyWithID(int anInt) {
		return "ACH" + anInt;
	}
	
	/// <summary>
	/// Example: required ["A","B"], count 2, table {A:3, B:1} gives false, because B's 1 is below
	/// 2. Values are cast with (int), so they must be stored as ints.
	/// </summary>
	public bool didGainAchievement(Hashtable allItemSet) {
		string achievementIDKey = BBAchievement.idKeyWithAchievement(this);
	
		if (allItemSet.ContainsKey(achievementIDKey) == true) {
			return true;
		}
		
		// Here count plays no part: a gameID that is present at all is enough.
		if (gameIDsRequired.Count == 0) {
			if (allItemSet.ContainsKey(gameID) == true) {
				return true;
			}
			return false;
		}
	
		foreach(string required in gameIDsRequired) {
			if (allItemSet.ContainsKey(required) == false) {
				return false;
			}
			
			int numberPickedUp = (int)allItemSet[required];
			if (numberPickedUp < count) {
				return false;
			}
		}
			
		return true;
	}	
}
