/*
 * Holds one pooled line of laid-out text. During the first pass the layout section fills it with
 * addWord, addWordAndImage or attachImage; each call checks the remaining openSpace and returns
 * false when the item does not fit, which tells the caller to start a new line. During the second
 * pass roundToPosition places the line, and alignWords then spaces its items across the line.
 * resetLine has to be called before the line is filled, because it restores openSpace to width and
 * clears every flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBMultiPassLayoutLine : MonoBehaviour {
	private List<BBLayoutItem> words = new List<BBLayoutItem>();
	public BBTextAlignment alignment;
	public bool optionalPagebreak;
	public bool forcePagebreak;
	/// <summary>
	/// Default gaps; getNewLine overwrites both from the section's layout values.
	/// </summary>
	public float minSpace = 3;
	public float normalSpace = 6;
	public float width;
	public float height;
	public float indent;
	
	/// <summary>
	/// Width still free on this line; the fit checks compare against it.
	/// </summary>
	private float openSpace;
	private float totalWordWidth;
	public bool hasAtLeastOneWord;
	public bool isImagePlaceholder;
	/// <summary>
	/// Set when an item is rejected for lack of room; alignWords uses it to tell a full line from
	/// one that ended early.
	/// </summary>
	private bool didOverflow = false;
	
	/// <summary>
	/// Extra width a word plus its link image may run past the line edge.
	/// </summary>
	private float imageOverflow = 21;
	private bool useImageOverflow = false;
	
	private Transform myTransform;
	public BBInlineImage image;
	
	public void clearLine()
	{
		image = null;
		BBWordPool.instance.returnWordsToPool(words);
		words.Clear();
	}
	
	public void resetLine()
	{
		if (myTransform == null)
		{
			myTransform = transform;
		}
		
		hasAtLeastOneWord = false;
		isImagePlaceholder = false;
		didOverflow = false;
		openSpace = width;
		optionalPagebreak = false;
		forcePagebreak = false;
		useImageOverflow = false;
		indent = 0;
		totalWordWidth = 0;
		alignment = BBTextAlignment.JUSTIFY;
	}
	
	public void addIndent(float indentSize)
	{
		indent = indentSize;
		openSpace -= indent;
	}
	
	/// <summary>
	/// Accepted only on a line with no content. The height becomes the image height plus a bottom
	/// buffer from config, plus a top buffer unless this is the first content; after that the line
	/// refuses all words.
	/// </summary>
	public bool attachImage(BBInlineImage attached, bool isFirstOnPage)
	{
		if (hasAtLeastOneWord)
		{
			return false;
		}
		
		image = attached;
		
		height = image.finalHeight;
		
		if (!isFirstOnPage)
		{
			height += BBConfigManager.instance.floatForKey("page layout image top buffer");
		}
		
		height += BBConfigManager.instance.floatForKey("page layout image bottom buffer");

		isImagePlaceholder = true;
		hasAtLeastOneWord = true;
		return true;
	}
	
	public bool addWordAndImage(string word, BBLayoutItem linkImage)
	{
		if (isImagePlaceholder == true)
		{
			return false;
		}
		
		BBLayoutWord newWord = BBWordPool.instance.nextAvailableWord(word);
		newWord.gameObject.SetActive(true);
		float imageWidth = linkImage.wordWidth();
		// The word, one minSpace and the link image are measured as a single unit so the link word
		// never wraps away from its button.
		float unitWidth = newWord.relativeWordWidth() + minSpace + imageWidth;
	
		if (openSpace < unitWidth)
		{
			// A unit that overshoots by at most imageOverflow is still accepted: with 50 free and
			// a unit of 60, 50 + 21 ≥ 60, so it fits and justification later widens the line by
			// the overflow.
			if (openSpace + imageOverflow < unitWidth)
			{
				BBWordPool.instance.returnWordToPool(newWord);
				didOverflow = true;
				return false;
			}
			else
			{
				Debug.Log("IMAGE OVERFLOW");
				useImageOverflow = true;
			}
		}
		
		words.Add(newWord);
		words.Add(linkImage);
		
		if (hasAtLeastOneWord)
		{
			// The gap is charged only before the second and later items, and only after the fit
			// check. Example: width 300, minSpace 3, words 100 and 80 leave 300 → 200 → 117.
			openSpace -= minSpace;
		}

		hasAtLeastOneWord = true;
		openSpace -= unitWidth;
		totalWordWidth += unitWidth;
		
		return true;
	}
	
	public bool addWord(string word)
	{
		if (isImagePlaceholder == true)
		{
			return false;
		}
		
		BBLayoutWord newWord = BBWordPool.instance.nextAvailableWord(word);
		newWord.gameObject.SetActive(true);
		float wordWidth = newWord.relativeWordWidth();
		
		// A rejected word goes back to the pool at once, so the caller can request it again for
		// the next line.
		if (openSpace < wordWidth)
		{
			BBWordPool.instance.returnWordToPool(newWord);
			didOverflow = true;
			return false;
		}
		
		words.Add(newWord);
		
		if (hasAtLeastOneWord)
		{
			openSpace -= minSpace;
		}

		hasAtLeastOneWord = true;
		openSpace -= wordWidth;
		totalWordWidth += wordWidth;
		
		return true;
	}
	
	public void roundToPosition(Vector3 pos)
	{
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		
		transform.localPosition = pos;
	}
	
	
	/*** alignment stuff ***/
	public void alignWords()
	{
		if (isImagePlaceholder)
		{
			alignImage();
			return;
		}
		
		// A justified line is stretched only if it overflowed, that is, if it was full; a line
		// ended by a break or by the end of the text stays left-aligned.
		if (alignment == BBTextAlignment.JUSTIFY && didOverflow == true)
		{
			alignWordsJustify();
		}
		else if (alignment == BBTextAlignment.JUSTIFY && didOverflow == false)
		{
			alignWordsLeft();
		}
		else if (alignment == BBTextAlignment.CENTER)
		{
			alignWordsCenter();
		}
		else if (alignment == BBTextAlignment.LEFT)
		{
			alignWordsLeft();
		}
	}
	
	public void alignImage()
	{
		Vector3 pos = Vector3.zero;
		// The image is centred in the line box; y goes down from the line's top edge.
		pos.x += width / 2;
		pos.y -= height / 2;
		
		image.gameObject.transform.parent = myTransform;
		image.gameObject.transform.localScale = Vector3.one;
		image.gameObject.transform.localPosition = pos;
	}

	
	public void alignWordsLeft()
	{
		float normalGapsWidth = (words.Count - 1) * normalSpace;
		float roomLeft = width - indent - totalWordWidth;
		
		// Uses normal gaps only if they fit: 5 words need 4 × 6 = 24, so with 20 units left the
		// gaps fall back to minSpace.
		if (normalGapsWidth < roomLeft)
		{
			placeWordsWithSpace(indent, normalSpace);
		}
		else
		{
			placeWordsWithSpace(indent, minSpace);
		}
	}

	public void alignWordsCenter()
	{
		float spacing = (words.Count - 1) * minSpace;
		// Centres the words with minSpace gaps across the full width; indent is not used.
		float offsetForCentering = width/2 - (totalWordWidth + spacing)/2;
		
		placeWordsWithSpace(offsetForCentering, minSpace);
	}

	public void alignWordsJustify()
	{
		float spaceLeft = width - indent - totalWordWidth;
		
		if (useImageOverflow)
		{
			spaceLeft = width + imageOverflow - indent - totalWordWidth;
		}
		
		// Spreads the leftover width over the gaps: width 300, indent 30, words totalling 240 and
		// 4 words give 30 / 3 = 10 per gap. With one item the divisor is 0, but the spacing is
		// only added after the last item.
		float spacing = spaceLeft / (words.Count - 1);
		
		placeWordsWithSpace(indent, spacing);
	}
	
	public void placeWordsWithSpace(float startx, float spaceSize)
	{
		Vector3 pos = Vector3.zero;
		pos.x = startx;
		
		foreach (BBLayoutItem word in words)
		{
			// Each item is reparented to this line at unit scale, so its position is relative to
			// the line.
			word.transform.parent = myTransform;
			word.transform.localScale = Vector3.one;
			
			word.roundToPosition(pos);
			pos.x += word.relativeWordWidth() + spaceSize;
		}
	}
}
