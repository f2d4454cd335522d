/*
 * Turns a section's content records, which are hashtables keyed by "type", into the data that
 * renders and drives it. tokenList holds words, layout records and BBStoryLink objects in display
 * order, metaList holds records that change game state, and exits holds navigation links. The
 * display ID comes from the section map when random display IDs are configured, or from a
 * displayID record. Flags record which kinds of interaction appear, and config records are
 * gathered for applyConfigs. A character holding "inPsychicVision" gets extra psychic links
 * appended after the content.
 */
using System;
using System.Collections;
using UnityEngine;

public class BBSection {
	
	/// <summary>
	/// The constructor always sets this field from the configuration.
	/// </summary>
	public bool randomizeSections = true;
	public ArrayList contentChunks = new ArrayList();
	public ArrayList tokenList = new ArrayList();
	public ArrayList metaList = new ArrayList();
	
	public int displayID;
	public int sectionID;
	public ArrayList exits = new ArrayList();
	/// <summary>
	/// Keys are section IDs and values are display IDs, both as strings.
	/// </summary>
	private Hashtable sectionMap;
	
	public bool hasFight;
	public bool hasRoll;
	public bool hasImage;
	public bool hasSkillCheck;
	public bool hasStatRoll;
	public bool hasTrade;
	public bool hasSpecial;
	private BBStoryLink	rollingLink;
	/// <summary>
	/// Set after a playerName record so that punctuation in the next text can join the name.
	/// </summary>
	private bool playerNameLastLoop;
	public bool reportUnknownTags;
	private Hashtable newConfigs = new Hashtable();
	public bool hasTweet;
	public string tweetContent = string.Empty;
	/// <summary>
	/// Result of the most recent filter record; while it is true, new navigation links are not
	/// added to exits.
	/// </summary>
	private bool filterIsActive;	
	private bool hasConfigs;
	
	/// <summary>
	/// With random IDs on, a map entry {"12":"305"} makes section 12 display as 305; a missing key
	/// keeps 12. A non-numeric value makes int.Parse throw.
	/// </summary>
	public BBSection(int anID, ArrayList chunks, Hashtable aMap) {	  
		sectionMap = aMap;
		sectionID = anID;
		randomizeSections = false;
		if (BBConfigManager.instance.boolForKey("use random display IDs")){
			randomizeSections = true;
		}
		
		
		if (randomizeSections && (sectionMap != null)){
			string mapKey = string.Empty + sectionID;
			string val = sectionMap[mapKey] as string;
			if (val == null) { 
     		  displayID = sectionID;
		    } else {
		      displayID = int.Parse(val);
		    }
		} else {
			displayID = sectionID;
		}
		
	    reparseContent(chunks);
	}
	
	public void dumpRollingLink(){
		Debug.Log("rolling link" + rollingLink);
	}
	
	/// <summary>
	/// A null or empty list keeps the previous chunks and unrolls them again.
	/// </summary>
	public void reparseContent(ArrayList newChunks){
		if ((newChunks != null) && (newChunks.Count > 0)){
			contentChunks.Clear();
			contentChunks.AddRange(newChunks);
		}
		unrollContent(contentChunks);
	}
	
	/// <summary>
	/// The token, meta and exit lists and the configs are reset, but the has* flags are not, so
	/// they stay set across reparses.
	/// </summary>
	public void unrollContent(ArrayList contentArray){
		tokenList.Clear();
		metaList.Clear();
		exits.Clear();
		hasConfigs = false;
		filterIsActive = false;
		newConfigs.Clear();		 
		
		bool isFirstText = true;

		bool isLastContentText = true;
		
		bool tryParagraphInsert = BBConfigManager.instance.boolForKey("insertPagebreakBeforeFirstLink");
		
		bool didInsertPageBreak = false;
		
		foreach(Hashtable record in contentArray){

		 if (record["type"].Equals("filter")){ // we can be known only by our type
		   metaList.Add(record);
		   tokenList.Add(record);
		   filterIsActive = BBConfigManager.checkFilter(record);
		 } else if (record["type"].Equals("comment")){
		 	
		 } else if (record["type"].Equals("displayID")){
		   // new in this file format is the display ID flag that doesn't show on the screen
		   // but can be used in searches and plays. Its value is an integer which overrides the id.
		   displayID = BBSystemHelper.intFromHashObject(record["value"]);
		 } else if (record["type"].Equals("pagebreak")){
		   // Only the first page break is kept; later ones, and any after one inserted before a
		   // link, are dropped.
		   if (!didInsertPageBreak){
	         tokenList.Add(record); 
		   }
		   didInsertPageBreak = true;
		   
		 } else if (record["type"].Equals("parabreak")){
		      // A paragraph break before any other content becomes an indent instead.
		      if (!isFirstText){
		        tokenList.Add(record);
		      } else { // but, we need an indent otherwise.
				Hashtable indentRecord = new Hashtable();
				indentRecord["type"] = "indent";
				tokenList.Add(indentRecord);
		      }
        
         } else {
		   // Any content record, links included, ends the leading-paragraph state.
		   isFirstText = false;
		   
		   
		   if (record["type"].Equals("text")){
		     handleText((string) record["value"]);
		     playerNameLastLoop =	 	 false;

		   } else {
		     playerNameLastLoop = false;
		     // The back link is built from the record's value and goes through handleTurnto, so it
		     // counts as an exit unless a filter is active. BBShowBackButtons defaults to 1.
		     if (record["type"].Equals("entrance") && PlayerPrefs.GetInt("BBShowBackButtons", 1) == 1){
				Hashtable returnCueRecord = new Hashtable();
				returnCueRecord["link"] = "<--- Back To " + record["value"];
				returnCueRecord["sectionID"] = record["value"];
		        handleTurnto(returnCueRecord);
				Hashtable spacer = new Hashtable();
				spacer["type"] = "clearline";
				tokenList.Add(spacer);
			 } else if (record["type"].Equals("turnto")){
		       // Before the first link, a page break goes in front of the latest paragraph break,
		       // once per section.
		       if (isLastContentText && tryParagraphInsert && !didInsertPageBreak){ // PAGINATE
				insertPageBreakAtLastParabreak();
				didInsertPageBreak = true;
		       }

		       handleTurnto(record["value"] as Hashtable);
		     } else if (record["type"].Equals("roll")){
		       hasRoll = true;
		       handleRoll(new BBRollLink(record["value"] as Hashtable), "startRoll");
		     } else if (record["type"].Equals("luck")){
		       hasRoll = true;
		       handleRoll(new BBLuckRollLink(record["value"] as Hashtable), "startLuckRoll");
		     } else if (record["type"].Equals("config")){
		       // Later entries with the same key overwrite earlier ones.
		       newConfigs[record["configKey"]] = record["configValue"]; 
		       hasConfigs = true; 
		     } else if (record["type"].Equals("statRoll")){
		       hasStatRoll = true;
		       handleRoll(new BBStatRollLink(record["value"] as Hashtable), "startStatRoll");
		

		     } else if (record["type"].Equals("modRoll")){
		       hasStatRoll = true;
		       handleRoll(new BBModRollLink(record["value"] as Hashtable), "startModRoll");
		

		     } else if (record["type"].Equals("itemLink")){
		       hasSpecial = true;
		       handleRoll(new BBItemLink(record["value"] as Hashtable), "startItemLink");
		     } else if (record["type"].Equals("riddle")){
		       handleSpecial( record );
		     } else if (record["type"].Equals("inputLink")){
		       hasSpecial = true;
		       handleRoll(new BBInputLink(record["value"] as Hashtable), "startInputLink");
		     } else if (record["type"].Equals("combat")){
		       hasFight = true;
		       handleRoll(new BBCombatLink(record["value"] as Hashtable), "startCombatRoll" );
		     } else if (record["type"].Equals("ffcombat")){
		       hasFight = true;
		       handleRoll(new BBCombatLink(record["value"] as Hashtable), "startFFCombatRoll");
		     } else if (record["type"].Equals("zombat")){
		       hasFight = true;
		       handleRoll(new BBCombatLink(record["value"] as Hashtable), "startZombieCombatRoll");
		     
		     } else if (record["type"].Equals("skill")){
		       hasSkillCheck = true;
		       handleRoll(new BBSkillLink(record["value"] as Hashtable), "startSkillRoll");
		     } else if (record["type"].Equals("difficultyCheck")){
		       handleRoll(new BBDifficultyLink(record["value"] as Hashtable), "startDifficultyCheck");
		     } else if (record["type"].Equals("tweet")){
		       hasTweet = true;
		       tweetContent = record["value"] as string;
		     } else if (record["type"].Equals("trade")){
		       hasTrade = true;
		       handleRoll(new BBTradeLink(record["value"] as Hashtable), "startTrade");
		    
		     } else if (record["type"].Equals("image")){
		       handleImage(record);
		     } else if (record["type"].Equals("drop") || record["type"].Equals("pickup")){
		       metaList.Add(record);
		     } else if (record["type"].Equals("minus") || record["type"].Equals("plus")){
		       metaList.Add(record);
		     } else if (record["type"].Equals("stash") || record["type"].Equals("unstash")){
		       metaList.Add(record);
		     } else if (record["type"].Equals("gameEngineCommand")){
		       metaList.Add(record);
		     } else if (record["type"].Equals("playerName")){
		       // The name is split into words so that punctuation on either side can join it.
		       string name = BBGameController.instance.character.name();
		       handleName(name);
		       playerNameLastLoop = true;
			 } else if (record["type"].Equals("version")){
		       handleText("base: " + BBConfigManager.instance.intForKey("GAMLBaseVersion") + " cloud: " + PlayerPrefs.GetString("BBCloudDownloadVersion", "none"));
				Hashtable spacer = new Hashtable();
				spacer["type"] = "clearline";
		
				tokenList.Add(spacer);
				
				handleText("rez: " + Screen.width + "," + Screen.height + " set: " + BBOrientationController.instance.currentRezSet["x"]+ "," + BBOrientationController.instance.currentRezSet["y"]);
				
		     } else {
		       // With reporting on, known layout tags are added here, once; unknown ones are logged
		       // and still added below.
		       if (reportUnknownTags){
			     string tagKey = record["type"] as string;
			     if ((tagKey == "parabreak") 	|| (tagKey == "pagebreak") ||
			         (tagKey == "indent") 	|| (tagKey == "font")
					  || (tagKey == "align") 	|| (tagKey == "section")
					  || (tagKey == "clearline")){
				   tokenList.Add(record); 
				   continue;
			     } else {
				   Debug.Log("unknown tag: " + tagKey + " section:" + sectionID);
				 }
		       }
		       tokenList.Add(record); 
		     }
		   }
		 }
		}
		// Runs after all records, so the psychic links follow the section's normal content and can
		// use exits.
		if (BBGameController.instance.character.inventoryItemQuantity("inPsychicVision") > 0){
			handlePsychicVision();
		}
	}
	
	/// <summary>
	/// Temporary configs are reset every time, so settings from the previous section never carry
	/// over. Call it after the content is unrolled.
	/// </summary>
	public void applyConfigs(){
		BBConfigManager.instance.resetTempConfig();
		if (hasConfigs){
			BBConfigManager.instance.addTempConfigEntries(newConfigs);
		}
	}
	
	/// <summary>
	/// If the last token is a string ending in ' or ", the first word of the name joins it. For
	/// example, a last token `"` and the name "Ann Lee" give `"Ann` and `Lee`.
	/// </summary>
	public void handleName(string rawText){
      string[] splitTokens = rawText.Split(                      new char[]{' '});
		bool isFirst = true;
      foreach (string word in splitTokens){
		if (word.Length < 1){
		  continue;
		}
		
		if (isFirst && (tokenList.Count > 0) && (tokenList[tokenList.Count - 1].GetType() == typeof(string))){
			string lastToken = (string) tokenList[tokenList.Count - 1];
			string lastChar = lastToken.Substring(lastToken.Length - 1, 1);
		   if (lastChar == "'"){
		     if (appendToLastWord(word)){
		       continue;
		     }
		   }
		   if (lastChar == "\""){
		     if (appendToLastWord(word)){
		       continue;
		     }
		   }
		   
		 }
		 isFirst = false;
		 tokenList.Add(word);
	   }		
	}
	
	/// <summary>
	/// Empty pieces from repeated spaces are skipped. Only the first word after a player name is
	/// checked: the name "Ann" followed by ", you" gives "Ann," and "you".
	/// </summary>
	public void handleText(string rawText){
      string[] splitTokens = rawText.Split(                      new char[]{' '});
      foreach (string word in splitTokens){
		if (word.Length < 1){
		  continue;
		}
		if (playerNameLastLoop){
		   playerNameLastLoop = false;
		   string firstChar = word.Substring(0,1);
		   if (firstChar == ","){
		     if (appendToLastWord(word)){
		       continue;
		     }
		   }
		   if (firstChar == "'"){
		     if (appendToLastWord(word)){
		       continue;
		     }
		   }
		   if (firstChar == "."){
		     if (appendToLastWord(word)){
		       continue;
		     }
		   }		   
		   if (firstChar == "?"){
		     if (appendToLastWord(word)){
		       continue;
		     }
		   }		   
		   if (firstChar == "!"){
		     if (appendToLastWord(word)){
		       continue;
		     }
		   }		   
		   if (firstChar == "\""){
		     if (appendToLastWord(word)){
		       continue;
		     }
		   }
		  
		}
		tokenList.Add(word);
	}
		
	}
	
	/// <summary>
	/// Fails when the list is empty or ends in a non-string such as a link or layout record, and
	/// the caller then adds the word as its own token.
	/// </summary>
	public bool appendToLastWord(string suffix){
		if (tokenList.Count == 0){
			return false;
		}
		if (tokenList[tokenList.Count-1].GetType() != typeof(string)){ 
			return false;
		}
		string lastWord = tokenList[tokenList.Count-1] as string;
		tokenList.RemoveAt(tokenList.Count -1);
		lastWord += suffix;
		tokenList.Add(lastWord);
		return true;
	}	

	public void handleImage(Hashtable record){
	  hasImage = true;  // Gives a clue that this record should be tossed if running in text mode.
	  tokenList.Add (record);
	}
	
	/// <summary>
	/// Remaps the target for display when IDs are randomized. The link always goes into tokenList,
	/// but into exits only while no filter is active.
	/// </summary>
	public void handleTurnto(Hashtable record){
      BBStoryLink link = new BBStoryLink(record);
	  if (randomizeSections){
		  link.setDisplaySectionWithMap(sectionMap);
	  }
	  link.delegateAction = BBDelegateActionNames.kSectionLoadActionName;
	  handleLink(link);
	  
	  if (filterIsActive){
		  return;
	  }
	  exits.Add(link);    // filtered links are untallied to exits...

	}
	
	/// <summary>
	/// A "linkClass" entry names a type that is built with the value hashtable and must be a
	/// BBStoryLink. Without it, only riddles add a link, though hasSpecial is already set.
	/// </summary>
	public void handleSpecial(Hashtable record){
      hasSpecial = true;
	  Hashtable valueRecord = record["value"] as Hashtable;
	  if (valueRecord.ContainsKey("linkClass")){
		 string classKey = valueRecord["linkClass"] as string;
		 Type mType = Type.GetType(classKey);
		
		
		BBStoryLink link = Activator.CreateInstance(mType, new object[]{valueRecord}) as BBStoryLink;
        handleRoll(link, "startSpecialLink");
		return;
	  }
	  
	  if (record["type"].Equals("riddle")){
         handleRoll(new BBRiddleLink(valueRecord), "startRiddleLink");
		 return;
      }

	}
	
	
	/// <summary>
	/// Also records the link as the section's rollingLink, so the last one added wins.
	/// </summary>
	public void handleRoll(BBStoryLink link, string action){
      link.delegateAction = action;
	  handleLink(link);
	  rollingLink = link;
	}
	
	public Hashtable fontRecord(string style){
	  Hashtable fRecord = new Hashtable();
	  fRecord["type"] = "font";
	  fRecord["value"] = style;
	  return fRecord;
	}
	
	public void handleLink(BBStoryLink link){
      tokenList.Add(link);
	}
	
	/// <summary>
	/// Scans backwards and inserts before the latest paragraph break; with none, nothing is
	/// inserted.
	/// </summary>
	public void insertPageBreakAtLastParabreak(){
		for (int i = (tokenList.Count - 1); i >= 0; i--){
		  if (tokenList[i].GetType() != typeof(Hashtable)){
		    continue;
		  }
		  Hashtable possibleRecord = tokenList[i] as Hashtable;
		  if (possibleRecord["type"] != null){
		    if (possibleRecord["type"].Equals("parabreak")){
				Hashtable pagebreak = new Hashtable();
				pagebreak["type"] = "pagebreak";
		        tokenList.Insert(i, pagebreak);
		        return;
		    }
		  }
		}
	}
	
	/// <summary>
	/// Wraps the added links in an "inPsychicVision" filter, reset to "none" at the end. At the
	/// stored start section, each exit gets a go-forward copy; anywhere else, one link leads back
	/// to that section. The start section reads as 0 if it was never stored.
	/// </summary>
	public void handlePsychicVision(){
		tokenList.Add(filterTag("inPsychicVision"));
		tokenList.Add(clearlineTag());
		handleText(BBConfigManager.instance.stringForKey("clone psychic header"));
		tokenList.Add(clearlineTag());
		BBStoryLink link = null;
		Hashtable linkData = null;
		int psychicSection = PlayerPrefs.GetInt("BBClonePsycicStartSection");
		if (sectionID == psychicSection){
			// This link lets you start again
		  foreach(BBStoryLink history in exits){
			linkData = new Hashtable();
			handleText(BBConfigManager.instance.stringForKey("clone psychic go forward link"));
			linkData["link"] = history.record["link"];
			linkData["sectionID"] = history.record["sectionID"];
		    link = new BBStoryLink(linkData);
		    link.psychicLink = true;
		    handleLink(link);
		    tokenList.Add(clearlineTag());
		  }		
		} else {
			// This link lets you go back one step
			linkData = new Hashtable();
			linkData["link"] = BBConfigManager.instance.stringForKey("clone psychic go back link");
			linkData["sectionID"] = string.Empty + PlayerPrefs.GetInt("BBClonePsycicStartSection");
		    link = new BBStoryLink(linkData);
		    link.psychicLink = true;
		    handleLink(link);
		    tokenList.Add(clearlineTag());


		}
		tokenList.Add(clearlineTag());
		
		// This link simulates end of game (bad guess)
		linkData = new Hashtable();
		linkData["link"] = BBConfigManager.instance.stringForKey("clone psychic finish link");
		linkData["sectionID"] = "-1234";
		link = new BBStoryLink(linkData);
		link.psychicLink = true;
		handleLink(link);
		tokenList.Add(clearlineTag());
		

		tokenList.Add(filterTag("none"));
	}
	
	public Hashtable clearlineTag(){
		Hashtable tag = new Hashtable();
		tag["type"] = "clearline";
		return tag;
	}
	
	public Hashtable filterTag(string filter){
		Hashtable tag = new Hashtable();
		tag["type"] = "filter";
		tag["value"] = filter;
		return tag;
	}

}
