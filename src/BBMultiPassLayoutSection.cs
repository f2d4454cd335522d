/*
 * Lays out a section's token list in two passes. layout resets all state and returns the old lines
 * to the pool. It then runs fillLines, which handles each token in order: tags change alignment,
 * font or filtering or start new lines with break flags; strings become words, with hyphenation as
 * a fallback; story links become bold words ending in a link button. placeLines then walks the
 * lines top to bottom and moves to the next page on a forced break, on page overflow, or on an
 * optional break during the second pass. updateLayoutValues has to run first, because it sets the
 * line width, page height and spacing that both passes read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBMultiPassLayoutSection {
	public float pageDistance;
	public float columnDistance;
	public float pageYOffset;
	public float portraitXOffset;
	public float minSpace;
	public float normalSpace;
	public GameObject wordPrefab;
	public BBLayoutLinkManager linkManager;
	public BBLayoutImageManager imageManager;
	
	public ArrayList pages = new ArrayList();

	public Font normalFont;
	public Font boldFont;
	public Font italicFont;
	public Font currentFont;
	
	public int pageIndex;
	
	/* new stuff for 3.5 */
	public BBTextAlignment textAlignment;

	public float lineHeight;
	public float pageWidth = 400;
	public float pageHeight = 400;
	public float lineHeightAddition;
	
	/// <summary>
	/// Lines in reading order; the first pass fills them and placeLines positions them.
	/// </summary>
	private List<BBMultiPassLayoutLine> lines = new List<BBMultiPassLayoutLine>();

	private BBLayoutPage pageBreakPage;
	private BBLayoutPage thisPage;
	private BBLayoutPage placeholderPage;
	
	/*new for 3.5 */
	public bool lastTagWasIndent;
	
	public BBSection section;
	
	/// <summary>
	/// While true, strings and links are dropped but tags are still handled, so a later filter tag
	/// can turn the filter off again.
	/// </summary>
	private bool filterIsActive;
	
	private int tokenIndex;
	
	/*new for 3.5 */
	private BBTextStyle currentTextStyle;
	private BBTextAlignment currentTextAlignment;

	/// <summary>
	/// Words shorter than this with no hyphen are never split; a positive config value replaces the
	/// default.
	/// </summary>
	private int hyphenationMinSize = 8;
	
	public int pageCount;
	
	private BBMultiPassLayoutLine currentLine;
	/// <summary>
	/// Set once when placeLines restarts, so optional page breaks become real breaks; resetLayout
	/// clears it.
	/// </summary>
	private bool secondPass = false;
	private bool indentNextContentLine = false;
	
	/// <summary>
	/// Becomes true once any word or image has been placed in this section; images use it to decide
	/// whether to add the top buffer.
	/// </summary>
	private bool hasPlacedContent = false;
	
	public void prepareLayout(BBSection section)
	{
	}
	
	public void addPlaceholderToEnd()
	{
		
	}
	
	public bool layoutNextPage()
	{		
		return false;
	}
	
	public void flipPages()
	{
		
	}
	
	public void parkUnused()
	{
		
	}
	
	public void updateFontSizes()
	{
		
	}
	
	/* new for layout 3.5 */
	private void resetLayout()
	{
		// Lines go back to the pool before the list is cleared, and a fresh line is fetched at the
		// end, so currentLine is never null when fillLines begins.
		BBLinePool.instance.returnItemsToPool(lines);
		
		BBWordPool.instance.changeFont(BBTextStyle.NORMAL);
		
		BBLinePool.instance.placeholderPage.SetActive(false);
		
		lines.Clear();
		secondPass = false;
		
		int tempHyphenationMinSize = BBConfigManager.instance.intForKey("page layout hyphenation word size");
		if (tempHyphenationMinSize > 0)
		{
			hyphenationMinSize = tempHyphenationMinSize;
		}
		
		indentNextContentLine = false;
		hasPlacedContent = false;
		
		tokenIndex = 0;
		pageIndex = 0;
		pageCount = 1;
		
		BBSpacerController.instance.clearSpacers(section.sectionID);
		
		linkManager.clearLinks();
		
		currentTextAlignment = BBTextAlignment.JUSTIFY;
		
		getNewLine();
	}
	
	/* layout for word pool */
	public void layout(BBSection theSection)
	{
		section = theSection;
		
		resetLayout();
		fillLines();
	}
	
	//second part of layout(2nd pass)
	public void placeLines(Vector3 startingCenter)
	{
		// Starts at 1 on every call because the second-pass restart places all lines again.
		pageCount = 1;
		
		Vector3 currentPosition = startingCenter;
		
		currentPosition.y += pageYOffset;
		currentPosition.x += pageXOffset(0);
		
		// Every page starts its text at this y.
		float lineStartingHeight = currentPosition.y;
		bool foundCenterHole = false;
		
		bool pageJustInstalled = true;
		bool hasContentOnPage = false;
		
		foreach (BBMultiPassLayoutLine line in lines)
		{
			if (line.optionalPagebreak == true)
			{
				// Only optional breaks met before the overflow count, so the second pass happens
				// only if a break came earlier than the page filled up.
				foundCenterHole = true;
			}
			
			
			if (line.forcePagebreak == true || (line.optionalPagebreak == true && secondPass == true))
			{
				currentPosition.x = pageXOffset(pageCount) + startingCenter.x;
				currentPosition.y = lineStartingHeight;
				pageCount++;
				pageJustInstalled = true;
				
				hasContentOnPage = false;
			}
			
			// Blank lines at the top of a page are skipped without clearing pageJustInstalled, so
			// a run of them is skipped as a whole.
			if (pageJustInstalled == true && line.hasAtLeastOneWord == false && line.isImagePlaceholder == false)
			{
				//don't add an empty line to the top of a new page
				continue;
			}
			
			pageJustInstalled = false;
			
			// The line overflows when its bottom falls below the page bottom: with a top of 300
			// and pageHeight 500 the limit is -200, so a line at -180 with height 30 reaches -210
			// and moves to a new page.
			if ((currentPosition.y - line.height) < (lineStartingHeight - BBLinePool.instance.pageHeight))
			{
				bool canDoPassTwo = true;
				
				// An odd pageCount in landscape means the current page is the left column;
				// overflowing there never triggers the second pass.
				if (BBOrientationController.instance.isLandscape == true && pageCount % 2 == 1)
				{
					canDoPassTwo = false;
				}
				
				if (foundCenterHole == true && secondPass == false && canDoPassTwo)
				{
					// The flag is set before the recursive call, so the layout is restarted at
					// most once.
					secondPass = true;
					placeLines(startingCenter);
					return;
				}
				
				currentPosition.x = pageXOffset(pageCount) + startingCenter.x;
				currentPosition.y = lineStartingHeight;
				
				pageCount++;
				pageJustInstalled = true;
				hasContentOnPage = false;
			}
			
			line.roundToPosition(currentPosition);
			
			if (line.hasAtLeastOneWord || line.isImagePlaceholder)
			{
				hasContentOnPage = true;
			}
			
			if (line.hasAtLeastOneWord || line.isImagePlaceholder)
			{
				// Content lines step down by their own height plus half a line height; blank lines
				// step down half a line height only.
				currentPosition.y -= line.height + lineHeight/2;
				line.alignWords();
			}
			else
			{
				currentPosition.y -= lineHeight/2;
			}
		}
		
		//this happens when the last item was a linebreak and the last page holds no content
		if (hasContentOnPage == false)
		{
			// A trailing break can start a page that never gets content, so that page is not
			// counted.
			pageCount--;
		}
		
		if (BBOrientationController.instance.isLandscape == false)
		{
			return;
		}
		
		// A single landscape page moves to the right column and a blank placeholder fills the
		// left; with an odd count above 1 the placeholder takes the next free column.
		if (pageCount == 1 && BBOrientationController.instance.isLandscape)
		{	
			Vector3 pos = Vector3.zero;
			float xOffset = pageXOffset(1) + startingCenter.x;
								
			foreach (BBMultiPassLayoutLine line in lines)
			{
				pos = line.gameObject.transform.localPosition;
				pos.x = xOffset;
				line.roundToPosition(pos);
			}
			
			addBlankPageImage(pageXOffset(0) + startingCenter.x);
		}
		else if (pageCount % 2 == 1)
		{
			addBlankPageImage(pageXOffset(pageCount) + startingCenter.x);
		}
	}
	
	private void addBlankPageImage(float xOffset)
	{
		Vector3 pos = Vector3.zero;
		// Page offsets mark the left edge, so half a line width is added to centre the
		// placeholder.
		pos.x = xOffset + BBLinePool.instance.lineWidth/2;
		BBLinePool.instance.placeholderPage.transform.localPosition = pos;
		
		BBLinePool.instance.placeholderPage.SetActive(true);
	}
	
	private float pageXOffset(int index)
	{
		float pageOffset = 0;
		
		if (BBOrientationController.instance.isLandscape)
		{
			// Pages pair up into spreads: index / 2 gives the spread, even indices sit left and
			// odd ones right. With pageDistance 1200, columnDistance 250 and lineWidth 400, index
			// 3 gives 1200 + 250 - 200 = 1250.
			if (index % 2 == 0)
			{
				pageOffset += pageDistance * (index / 2);
				pageOffset -= columnDistance;
			}
			else
			{
				pageOffset += pageDistance * (index /2);
				pageOffset += columnDistance;
			}
		}
		else
		{
			// Portrait pages sit pageDistance apart, shifted by the margin imbalance.
			pageOffset += pageDistance * index + portraitXOffset;
		}
		
		pageOffset -= BBLinePool.instance.lineWidth/2;
		
		return pageOffset;
	}
	
	
	/* first part of layout (1st pass) */
	private void fillLines()
	{
		while (tokenIndex < section.tokenList.Count)
		{
			addTokenToLine(section.tokenList[tokenIndex]);
			tokenIndex ++;
		}
	}
	
	private void addTokenToLine(object token)
	{
		// Tags are handled even while a filter is on; other token types are ignored.
		if (token is Hashtable)
		{
			handleTag(token as Hashtable);
		}
		else 
		{
			if (filterIsActive)
			{
				return;
			}
			
			if (token is string)
			{
				handleString(token as string);
			}
			else if (token is BBStoryLink)
			{
				handleLink(token as BBStoryLink);
			}
		}
	}
	
	/* new for layout 3.5 */
	private void getNewLine ()
	{
		currentLine = BBLinePool.instance.nextAvailableLine();
		currentLine.gameObject.SetActive(true);
		currentLine.resetLine();
		// A new line takes the current alignment and spacing, so alignment tags affect every line
		// started after them.
		currentLine.alignment = currentTextAlignment;
		currentLine.height = lineHeight;
		currentLine.minSpace = minSpace;
		currentLine.normalSpace = normalSpace;
		
		lines.Add(currentLine);
	}

	/* layout handlings 3.5*/
	
	public void handleTag(Hashtable tag)
	{
		string tagType = tag["type"] as string;
		
		if (tagType == "filter")
		{
			handleFilter(tag);
		}
		else if (tagType == "clearline")
		{
			handleClearline();
		}
		else if (tagType == "parabreak")
		{
			handleParabreak();
		}
		else if (tagType == "pagebreak")
		{
			handlePagebreak();
		}
		else if (tagType == "image")
		{
			handleImage(tag["value"] as string);
		}
		else if (tagType == "forcePagebreak")
		{
			handleForcePagebreak();
		}
		else if (tagType == "linebreak")
		{
			handleLinebreak();
		}
		else if (tagType == "indent")
		{
			handleIndent();
		}
		else if (tagType == "align")
		{
			handleAlign(tag["value"] as string);
		}
		else if (tagType == "font")
		{
			handleFont(tag["value"] as string);
		}
		else
		{
			Debug.Log("handleTagType " + tagType);
		}
	}
	
	public void handleFilter(Hashtable tag)
	{
		filterIsActive = BBConfigManager.checkFilter(tag);
	}
	
	public void handleString(string word)
	{
		if (currentLine.addWord(word) == false)
		{
			if(handleSpecialWord(word) == false)
			{
				getNewLine();
				currentLine.addWord(word);
			}
		}
		
		if (indentNextContentLine == true)
		{
			// The indent is applied after the word has been placed, so it reduces openSpace only
			// for later words, but alignment still shifts the whole line.
			currentLine.addIndent(30);
			indentNextContentLine = false;
		}
		
		hasPlacedContent = true;
	}
	
	private bool handleSpecialWord(string word)
	{
		//not long enough to hyphenate
		
		if (!word.Contains("-") && word.Length < hyphenationMinSize)
		{
			return false;
		}
		
		string[] splitWord = word.Split(new char[]{'-'});
		
		string firstPart = string.Empty;
		string secondPart = string.Empty;
		
		if (splitWord.Length < 2)
		{
			// Unhyphenated long words may have a split given in config under "hyphen:" plus the
			// word; if none exists, the midpoint split is used.
			string replacementWord = BBConfigManager.instance.stringForKey("hyphen:" + word);
			
			if (replacementWord == null)
			{
				return tryToHyphenate(word);
			}
			
			splitWord = replacementWord.Split(new char[]{'-'});
		}
		
		firstPart = splitWord[0] + "-";
		secondPart = splitWord[1];
		for (int i = 2; i < splitWord.Length; i++)
		{
			secondPart += "-" + splitWord[i];
		}
		
		// If even the first part does not fit, false tells handleString to move the whole word to
		// a new line.
		if (currentLine.addWord(firstPart) == false)
		{
			return false;
		}		
		
		getNewLine();
		currentLine.addWord(secondPart);
		return true;
	}
	
	private bool tryToHyphenate(string word)
	{
		//we don't have anything in the config file for this, so go for a manual hyphen in the middle
		
		string firstPart = string.Empty;
		string secondPart = string.Empty;
		
		// Splits in the middle: "elephants" (9) gives "elep-" and "hants"; words ending in "ing"
		// split before it, so "remembering" gives "remember-" and "ing".
		int breakIndex = word.Length/2;
		
		//crappy hyphenation special case - if the word ends in ing, break right before that because a) it's easier b) it looks better
		
		if (word.EndsWith("ing"))
		{
			breakIndex = word.Length - 3;
		}
		
		firstPart = word.Substring(0, breakIndex) + "-";
		secondPart = word.Substring(breakIndex, word.Length - breakIndex);

		if (currentLine.addWord(firstPart) == false)
		{
			return false;
		}		
		
		getNewLine();
		currentLine.addWord(secondPart);
		return true;
	}
	
	public void handleAlign(string alignment)
	{
		if (alignment == "center")
		{
			currentTextAlignment = BBTextAlignment.CENTER;
		}
		
		if (alignment == "left")
		{
			currentTextAlignment = BBTextAlignment.LEFT;
		}
		
		if (alignment == "justify")
		{
			currentTextAlignment = BBTextAlignment.JUSTIFY;
		}
		
		// The new alignment reaches the current line only if that line is still empty; otherwise
		// it takes effect from the next line.
		if (currentLine.hasAtLeastOneWord == true)
		{
			return;
		}
		
		currentLine.alignment = currentTextAlignment;
	}

	
	public void handleFont(string style)
	{
		if (style == "bold")
		{
			// Changes the font of words fetched from the pool after this point; other style names
			// are ignored.
			BBWordPool.instance.changeFont(BBTextStyle.BOLD);
		}
		
		if (style == "normal")
		{
			BBWordPool.instance.changeFont(BBTextStyle.NORMAL);
		}
		
		if (style == "italic")
		{
			BBWordPool.instance.changeFont(BBTextStyle.ITALIC);
		}
	}

	public void handleImage(string name)
	{
		BBInlineImage newImage = imageManager.imageWithName(name);
		
		BBAchievementController.instance.gainAchievementWithImage(name);
		
		// True only before any content in this section, not at the top of each later page.
		bool isFirstOnPage = !hasPlacedContent;
		
		if (currentLine.attachImage(newImage, isFirstOnPage) == false)
		{
			getNewLine();
			currentLine.attachImage(newImage, isFirstOnPage);
		}
		
		hasPlacedContent = true;
	}
	
	public void handleLinebreak()
	{
		getNewLine();
	}
	
	public void handleClearline()
	{
		getNewLine();
		getNewLine();
	}
	
	public void handleParabreak()
	{
		handleClearline();
		handleIndent();
	}

	public void handleIndent()
	{
		indentNextContentLine = true;
	}
	
	public void handlePagebreak()
	{
		getNewLine();
		currentLine.optionalPagebreak = true;
	}
	
	public void handleForcePagebreak()
	{
		getNewLine();
		currentLine.forcePagebreak = true;
	}
	
	public void handleLink(BBStoryLink link)
	{
		BBWordPool.instance.changeFont(BBTextStyle.BOLD);
		
		int index = 0;
		
		// Every word except the last goes through handleString so it can wrap or hyphenate; the
		// last is kept with the link button.
		for (index = 0; index < link.linkWords.Count - 1; index++)
		{
				handleString(link.linkWords[index] as string);
		}
		
		BBLayoutImage imageItem =  linkManager.buttonForStorylink(link);

		if (currentLine.addWordAndImage(link.linkWords[index] as string, imageItem) == false)
		{
			getNewLine();
			currentLine.addWordAndImage(link.linkWords[index] as string, imageItem);
		}
		
		// The font always goes back to normal, even if a bold or italic style was active before
		// the link.
		BBWordPool.instance.changeFont(BBTextStyle.NORMAL);
	}
	
	private void updateLandscapeLayoutValues()
	{
		float screenWidth = BBOrientationController.screenWidth;
		float screenHeight = BBOrientationController.screenHeight;
		
		float innerMargin = BBConfigManager.instance.floatForKey("page layout landscape inner margin");
		float outerMargin = BBConfigManager.instance.floatForKey("page layout landscape outer margin");
		
		// Margins are fractions of half the screen: with width 1000 and both margins 0.1,
		// lineWidth is 400, columnDistance 250 and pageDistance 1200.
		float halfPageWidth = screenWidth / 2;
		float innerMarginSize = halfPageWidth * innerMargin;
		float outerMarginSize = halfPageWidth * outerMargin;
		
		BBLinePool.instance.lineWidth = halfPageWidth - innerMarginSize - outerMarginSize;
		
		columnDistance = BBLinePool.instance.lineWidth / 2 + innerMarginSize;
		
		pageDistance = BBOrientationController.screenWidth * 1.2f;

		float topMargin = BBConfigManager.instance.floatForKey("page layout landscape top margin");
		float bottomMargin = BBConfigManager.instance.floatForKey("page layout landscape bottom margin");
		float marginsFilled = 1f - topMargin - bottomMargin;
		
		float bookHeight = screenHeight * marginsFilled;
		
		BBLinePool.instance.pageHeight = bookHeight;
		// Vertical margins are fractions of screen height: with height 800 and both margins 0.1,
		// pageHeight is 640 and text starts 320 above centre.
		pageYOffset = screenHeight/2 - (topMargin * screenHeight);
		
		minSpace = BBConfigManager.instance.floatForKey("page layout landscape min space") * screenWidth;
		normalSpace = BBConfigManager.instance.floatForKey("page layout landscape regular space") * screenWidth;
	}
	
	private void updatePortraitLayoutValues()
	{
		float screenWidth = BBOrientationController.screenWidth;
		float screenHeight = BBOrientationController.screenHeight;
		
		float rightMargin = BBConfigManager.instance.floatForKey("page layout portrait right margin");
		float leftMargin = BBConfigManager.instance.floatForKey("page layout portrait left margin");
		
		float rightMarginSize = screenWidth * rightMargin;
		float leftMarginSize = screenWidth * leftMargin;
		
		BBLinePool.instance.lineWidth = screenWidth - leftMarginSize - rightMarginSize;
		
		pageDistance = BBConfigManager.instance.floatForKey("page layout portrait page spacing");
		
		float topMargin = BBConfigManager.instance.floatForKey("page layout portrait top margin");
		float bottomMargin = BBConfigManager.instance.floatForKey("page layout portrait bottom margin");
		float marginsFilled = 1f - topMargin - bottomMargin;
		
		float bookHeight = screenHeight * marginsFilled;
		
		BBLinePool.instance.pageHeight = bookHeight;
		pageYOffset = screenHeight/2 - (topMargin * screenHeight);
		
		minSpace = BBConfigManager.instance.floatForKey("page layout portrait min space") * screenWidth;
		normalSpace = BBConfigManager.instance.floatForKey("page layout portrait regular space") * screenWidth;
		
		// Moves the column by half the difference between the margins: a left margin of 60 and a
		// right margin of 40 shift it by +10.
		portraitXOffset = (leftMarginSize - rightMarginSize) / 2;
	}
	
	
	public void updateLayoutValues()
	{
		// Copied from the line pool, so BBMasterLayout must set that value before calling this.
		lineHeight = BBLinePool.instance.lineHeight;
		
		if (BBOrientationController.instance.isLandscape)
		{
			updateLandscapeLayoutValues();
		}
		else
		{
			updatePortraitLayoutValues();
		}
		
		normalFont = BBFontController.instance.regularTextFont();
		boldFont = BBFontController.instance.boldTextFont();
		italicFont = BBFontController.instance.italicTextFont();
		
		updateFontSizes();
	}
}
