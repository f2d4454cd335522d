// Rules of BBSection parsing: page breaks, player names, filters and exits, link kinds, psychic links.
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>
/// These tests build sections straight from the rule book through World.Game, with no player, and
/// read the parsed tokens, exits and records.
/// </summary>
public class SectionTests
{
	/// <summary>
	/// Links print as "[text&gt;sectionID]", record tables as "&lt;type&gt;", and every other token
	/// through its string form, all joined by single spaces.
	/// </summary>
	static string Tokens(BBSection s) => string.Join(" ", s.tokenList.Cast<object>().Select(t =>
		t is BBStoryLink l ? "[" + l.linkText() + ">" + l.sectionID + "]" : t is Hashtable h ? "<" + h["type"] + ">" : "" + t));

	static string Ids(IEnumerable links) => string.Join(" ", links.Cast<BBStoryLink>().Select(l => l.sectionID));

	[Fact]
	public void PageBreaksParagraphsAndDisplayIds()
	{
		BBBook book = Game().book;
		BBSection s = book.sectionWithID(10);
		// Section 10 traced: the leading paragraph break becomes an indent and the double space
		// collapses. The second page break, followed by a paragraph break, leaves only the
		// paragraph break. The comment and displayID records print nothing, and displayID sets 42.
		Assert.Equal("<indent> One two. <pagebreak> Three. <parabreak> Four. <image>", Tokens(s));
		Assert.Equal(42, s.displayID);
		Assert.True(s.hasImage);

		Assert.Equal("A <parabreak> B <parabreak> C [Go>2] <pagebreak>", Tokens(book.sectionWithID(12)));
		BBConfigManager.instance.addTempConfigEntries(Hash("insertPagebreakBeforeFirstLink", "YES"));
		// With this setting, the page break moves in front of the paragraph that holds the first
		// link, and the trailing page break is gone. cacheSectionWithID is called after each
		// config change so the section is built again under it.
		Assert.Equal("A <parabreak> B <pagebreak> <parabreak> C [Go>2]", Tokens(book.cacheSectionWithID(12)));

		BBConfigManager.instance.addTempConfigEntries(Hash("use random display IDs", "YES"));
		// The book's sectionMap maps 2 to 17 and 4 to 40. Section 1 is not mapped, so it keeps 1.
		// In section 13, "Turn to 2" becomes "Turn to 17", while "Secret" keeps its text.
		Assert.Equal(17, book.cacheSectionWithID(2).displayID);
		Assert.Equal(1, book.cacheSectionWithID(1).displayID);
		Assert.Equal("Turn to 17|Secret|Turn to 40", string.Join("|", book.cacheSectionWithID(13).tokenList.OfType<BBStoryLink>()
			.Where(l => l.GetType() == typeof(BBStoryLink)).Select(l => l.linkText())));
	}

	[Fact]
	public void PlayerNamesJoinTheirQuotesAndPunctuation()
	{
		BBGameController gc = Game();
		// The default name is "Clone". Each name token is joined to the quote before it and to the
		// comma or question mark after it, with no space.
		Assert.Equal("She said \"Clone, welcome. Who is Clone? Fine", Tokens(gc.book.sectionWithID(11)));
		gc.character.setName("Ann Lee");
		Assert.Equal("She said \"Ann Lee, welcome. Who is Ann Lee? Fine", Tokens(gc.book.sectionWithID(11)));
	}

	[Fact]
	public void FiltersDecideExitsAndRecordsMakeTheirLinks()
	{
		BBGameController gc = Game();
		BBSection s = gc.book.sectionWithID(13);
		// The Key filter hides the link to section 3 until the filter "none" ends it, so only 2
		// and 4 are exits.
		Assert.Equal("2 4", Ids(s.exits));
		Assert.Equal("filter filter pickup", string.Join(" ", s.metaList.Cast<Hashtable>().Select(r => r["type"])));
		BBRollLink roll = s.tokenList.OfType<BBRollLink>().First();
		BBCombatLink fight = s.tokenList.OfType<BBCombatLink>().Single();
		Assert.Equal("startRoll r1 7", roll.delegateAction + " " + roll.gameID + " " + roll.target());
		Assert.Equal("startCombatRoll rat Rat", fight.delegateAction + " " + fight.gameID + " " + fight.enemies[0]);
		Assert.True(s.hasRoll && s.hasFight && s.hasTweet);
		Assert.Equal("Hi", s.tweetContent);

		// Config records apply only through applyConfigs, until another section's apply resets them.
		Assert.Equal(0, BBConfigManager.instance.intForKey("temporary_fighting"));
		s.applyConfigs();
		Assert.Equal(2, BBConfigManager.instance.intForKey("temporary_fighting"));
		gc.book.sectionWithID(10).applyConfigs();
		Assert.Equal(0, BBConfigManager.instance.intForKey("temporary_fighting"));

		// A new item makes the book build the section again, so the filtered link now counts.
		gc.character.pickupItemWithID("Key", 1);
		Assert.Equal("2 3 4", Ids(gc.book.sectionWithID(13).exits));
	}

	[Fact]
	public void PsychicVisionAddsForwardBackAndFinishLinks()
	{
		BBGameController gc = Game();
		Assert.DoesNotContain(gc.book.sectionWithID(14).tokenList.OfType<BBStoryLink>(), l => l.psychicLink);
		gc.character.pickupItemWithID("inPsychicVision", 1);
		PlayerPrefs.SetInt("BBClonePsycicStartSection", 14);
		BBSection start = gc.book.sectionWithID(14);
		Assert.Equal("2 3 -1234", Ids(start.tokenList.OfType<BBStoryLink>().Where(l => l.psychicLink)));
		Assert.Equal("2 3", Ids(start.exits));
		// Here the vision starts at this very section, so each exit gets a vision link plus the
		// -1234 finish link. Those links are not counted as exits, and the section ends with a
		// table whose value is "none".
		Assert.Equal("none", (start.tokenList[start.tokenList.Count - 1] as Hashtable)["value"]);

		PlayerPrefs.SetInt("BBClonePsycicStartSection", 9);
		BBSection later = gc.book.cacheSectionWithID(14);
		// With a different start section, the only vision links are the way back to section 9 and
		// the finish.
		Assert.Equal("9 -1234", Ids(later.tokenList.OfType<BBStoryLink>().Where(l => l.psychicLink)));
		Assert.Contains(later.tokenList.OfType<BBStoryLink>(), l => l.linkText() == "Go back to the start of the vision");
	}
}
