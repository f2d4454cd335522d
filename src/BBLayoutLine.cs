/*
 * Lays out one line of words and inline images. After clearToPoint resets the line, addWord and
 * addButtonView place each item at a running insertion point and refuse items once the line is
 * full. Slight overflow is allowed by recording a compress factor below 1. layout sends that
 * factor to every item as a "compress" message, then left alignment keeps positions, center shifts
 * all items by half the spare width, and justify spreads the spare width evenly between items.
 */
using System.Collections;
using UnityEngine;
public class BBLayoutLine
{
	public float width;
	public float height;
	public int inlineYOffset = 0;
	
	public Vector3 drawPoint;
	private Vector3 insertionPoint;
	
	
	private ArrayList words = new ArrayList();
	
	public float totalWordWidth = 0;
	
	public int spaceWidth = 2;
	
	/// <summary>
	/// Below 1, the items overflow and are shrunk; justify sets 1.1 to enlarge items and close wide
	/// gaps.
	/// </summary>
	private float wordCompressFactor = 1;
	
	public BBTextAlignment textAlignment = BBTextAlignment.JUSTIFY;
	
	public bool linebreak = false;
	
	/// <summary>
	/// Right edge for insertion: drawPoint.x plus width, reduced further by addIndent.
	/// </summary>
	private float maxX;
	
	public float imageOverlineThreshold = 21f;
	public float spaceWidthCompressionMax = 0.6f;
	public float uglySpaceThreshold = 20;
	/// <summary>
	/// Extra x shift for images, -5 when willImageFit's last case squeezed one in, otherwise 0.
	/// </summary>
	private float squeezyImageXOffset;
	
	private bool hasImage = false;
	
	public void clearToPoint(Vector3 newDrawPoint)
	{
		words.Clear();
		drawPoint = newDrawPoint;
		insertionPoint = newDrawPoint;
		wordCompressFactor = 1;
		totalWordWidth = 0;
		squeezyImageXOffset = 0;
		linebreak = false;
		hasImage = false;
		maxX = drawPoint.x + width;
	}
	
	public bool addWord(BBLayoutWord word)
	{
		if(linebreak == true)
		{
			return false;
		}
		
		float myWordWidth = word.wordWidth();
		
		if(canISqueezeItIn(myWordWidth) == false)
		{
			return false;	
		}
		
		word.gameObject.transform.localPosition = insertionPoint;
		words.Add(word);
		
		totalWordWidth += myWordWidth;
		
		// Each item leaves one space after it, so the insertion point always runs spaceWidth past
		// the last item.
		insertionPoint.x += myWordWidth + spaceWidth;
		
		return true;
		
	}
	
	
	public void layout()
	{
		
		if(wordCompressFactor < 1)
		{
			foreach(MonoBehaviour word in words)
			{
				word.SendMessage("compress",wordCompressFactor,SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if(textAlignment == BBTextAlignment.LEFT)
		{
			return;
		}else if (textAlignment == BBTextAlignment.CENTER)
		{
			layoutCenterAlign();
			return;
		}else if (textAlignment == BBTextAlignment.JUSTIFY)
		{
			layoutJustify();
			return;
		}
	}
	
	
	public void layoutCenterAlign()
	{
		// The trailing space is removed before halving, e.g. maxX 500, insertion point 442 and
		// spaceWidth 2 give a shift of (58 - 2) / 2 = 28.
		float spaceLeft = maxX - insertionPoint.x;
		
		spaceLeft -= spaceWidth;
		
		spaceLeft /= 2;
		
		foreach(MonoBehaviour word in words)
		{
			Vector3 pos = word.gameObject.transform.localPosition;
			pos.x += spaceLeft;
			word.gameObject.transform.localPosition = pos;
		}
		
	}
	
	public void layoutLeftAlign()
	{
		float spaceLeft = width - (totalWordWidth * wordCompressFactor);
		
		spaceLeft /= words.Count - 1;
		
		if(spaceLeft >= uglySpaceThreshold)
		{
			wordCompressFactor = 1.1f;
			
			spaceLeft = width - (totalWordWidth * wordCompressFactor);
		
			spaceLeft /= words.Count - 1;
			
			foreach(MonoBehaviour word in words)
			{
				word.SendMessage("compress",wordCompressFactor,SendMessageOptions.DontRequireReceiver);
			}
		}
		
		Vector3 startPoint = drawPoint;
		
		foreach(MonoBehaviour word in words)
		{
			if(word.GetType() == typeof(BBLayoutWord))
			{
		
				word.gameObject.transform.localPosition = startPoint;
				startPoint.x += word.gameObject.renderer.bounds.size.x + spaceLeft;
			
			}else if(word.GetType() == typeof(BBLayoutImage))
			{
		
				BBLayoutImage lImage = word as BBLayoutImage;
				
				float pixelWidth = lImage.pixelWidth();
				
				word.gameObject.transform.localPosition = startPoint + imageOffset(lImage);
				startPoint.x += pixelWidth + spaceLeft;
			}
			
			
			
		}
	}
	
	
	public void layoutJustify()
	{
		
		// A line ended by a line break keeps its natural spacing unless it overflowed.
		if(linebreak == true && wordCompressFactor >= 1)
		{	
			return;
		}
		
		float spaceLeft = width - (totalWordWidth * wordCompressFactor);
		
		// A line with an image that overflowed may reach imageOverlineThreshold past the width.
		if(hasImage == true && wordCompressFactor < 1)
		{
			spaceLeft = width + imageOverlineThreshold - (totalWordWidth * wordCompressFactor);	
		}
		
		// E.g. width 400 and totalWordWidth 340 over 4 items give (400 - 340) / 3 = 20 per gap,
		// which meets the default threshold of 20.
		spaceLeft /= words.Count - 1;
		
		
		// Gaps this wide look bad, so words are scaled up by 10% to shrink them; a single word has
		// no gap to shrink.
		if(spaceLeft >= uglySpaceThreshold && words.Count > 1)
		{
			wordCompressFactor = 1.1f;
			
			spaceLeft = width - (totalWordWidth * wordCompressFactor);
		
			spaceLeft /= words.Count - 1;
			
			foreach(MonoBehaviour word in words)
			{
				word.SendMessage("compress",wordCompressFactor,SendMessageOptions.DontRequireReceiver);
			}
		}
		
		Vector3 startPoint = drawPoint;
		
		
		// Snaps y to whole screen pixels: with screenHeight 1536, pixelScaler is 0.5, so y
		// measured from -384 is rounded to the nearest half unit.
		float pixelScaler = 768f / BBOrientationController.screenHeight;
		float yMod = (startPoint.y + (768 / 2))  / pixelScaler;
		
		yMod = Mathf.RoundToInt(yMod) * pixelScaler;
		
		startPoint.y = yMod - ( 768 / 2);
		
	
		
		foreach(MonoBehaviour word in words)
		{
			// Exact type checks mean items of any other type, subclasses included, are not moved.
			if(word.GetType() == typeof(BBLayoutWord))
			{
		
				word.gameObject.transform.localPosition = startPoint;
				startPoint.x += word.gameObject.renderer.bounds.size.x + spaceLeft;
			
			}else if(word.GetType() == typeof(BBLayoutImage))
		
			{
		
				BBLayoutImage lImage = word as BBLayoutImage;
				
				float pixelWidth = lImage.pixelWidth();
				
				word.gameObject.transform.localPosition = startPoint + imageOffset(lImage);
				
				startPoint.x += pixelWidth + spaceLeft;
		
			}
			
			
			
		}
	}
	
	/// <summary>
	/// Call after clearToPoint, which recomputes maxX and resets both points; the indent then moves
	/// the start right and narrows the line.
	/// </summary>
	public void addIndent(int indentWidth)
	{
		drawPoint.x += indentWidth;
		insertionPoint.x += indentWidth;
		maxX -= indentWidth;
		width -= indentWidth;
	}
	
	
	
	
	
	//
	// Images and widgets
	//
	
	public Vector3 imageOffset(BBLayoutImage image)
	{
		Vector3 offsetVector = Vector3.zero;
		
		
		offsetVector.x += squeezyImageXOffset;
		
		return offsetVector;
	}
	
	public bool addButtonView(BBLayoutImage subview, BBLayoutWord word)
	{
		if(linebreak == true)
		{
			return false;
		}
		
	
		
		UIImageButton button = subview.gameObject.GetComponent<UIImageButton>();
		UISprite sprite = button.target;
		
		float pixelWidth = sprite.transform.localScale.x;
		float wordWidth = word.wordWidth();
		
		
		
		if(willImageFit(wordWidth, pixelWidth) == false)
		{
			return false;
		}
		
		
		
		// The word may still not fit on its own; then neither goes on this line.
		if(addWord(word) == false)
		{
			return false;
		}
		// The word's trailing space is taken back, so the image sits flush against the word.
		insertionPoint.x -= spaceWidth;
			
		subview.gameObject.transform.localPosition = insertionPoint + imageOffset(subview);
		
		subview.gameObject.BroadcastMessage("MarkAsChanged",SendMessageOptions.DontRequireReceiver);
		words.Add(subview);
		
		totalWordWidth += pixelWidth;
		
		insertionPoint.x += pixelWidth + spaceWidth;
		
		hasImage = true;
		
		return true;

	}
	
	/// <summary>
	/// Tries, in order, a plain fit, then a fit using up to 60% of the line's spaces, then
	/// shrinking the whole line to 99% or 98%. E.g. width 400, 10 words totalling 370 (insertion
	/// point 390) and a new 20-wide word reach 410. That is past maxX but within the allowed 10 x 2
	/// x 0.6 = 12, so the word is taken with factor 0.99.
	/// </summary>
	public bool canISqueezeItIn(float wordWidth)
	{
		if((wordWidth + insertionPoint.x) <= maxX)
		{
			return true;
		}

		
	
		float absoluteSpaceMax = (float)words.Count * (float)spaceWidth * spaceWidthCompressionMax;
		
		
		if((wordWidth + insertionPoint.x) <= maxX + absoluteSpaceMax)
		{
			wordCompressFactor = 0.99f;
			return true;
		}
			
		float trueLineWidth = wordWidth + totalWordWidth + absoluteSpaceMax;
		if((trueLineWidth * 0.99f) < width)
		{
			wordCompressFactor = 0.99f;
			return true;
		}
		
		if((trueLineWidth * 0.98f) < width)
		{
			wordCompressFactor = 0.98f;
			return true;
		}
		
		
		return false;
		
		
	}
	
	
	/// <summary>
	/// Unlike canISqueezeItIn, the first test here already allows space compression, and the later
	/// tests allow imageOverlineThreshold past the width. The last case counts the word and image
	/// as 5 units narrower and shifts the image 5 left to match.
	/// </summary>
	public bool willImageFit(float wordWidth, float imageWidth)
	{
		
	
		float absoluteSpaceMax = (float)words.Count * (float)spaceWidth * spaceWidthCompressionMax;
		
		if((imageWidth + wordWidth + insertionPoint.x ) <= maxX + absoluteSpaceMax)
		{
			return true;
		}
		
		float trueLineWidth = wordWidth + totalWordWidth + absoluteSpaceMax + imageWidth;	
	
		
		if(trueLineWidth * 0.99f <= width + imageOverlineThreshold)
		{
			wordCompressFactor = 0.99f;
			return true;
		}
		
		
		trueLineWidth = wordWidth + totalWordWidth + absoluteSpaceMax + imageWidth - 5;	
		
		if(trueLineWidth * 0.99f <= width + imageOverlineThreshold)
		{	
			wordCompressFactor = 0.99f;
			squeezyImageXOffset = -5;
			return true;
		}
		
		
		return false;
	}
	
	
	
}
