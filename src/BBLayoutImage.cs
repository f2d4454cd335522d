/*
 * An image button laid out in a line like a word. Its width for line layout is the target sprite's
 * x scale, which adjustSprite sets to the sprite's pixel size times imageScale.
 */
using UnityEngine;
public class BBLayoutImage : BBLayoutItem
{
	public float imageScale = 0.5f;
	
	
	
	public void Start()
	{
		isWord = false;
	}
	
	public void adjustSprite(string normalSpriteKey, string downSpriteKey)
	{
		UIImageButton imBtn = GetComponent<UIImageButton>();
		imBtn.hoverSprite = normalSpriteKey;
		imBtn.normalSprite = normalSpriteKey;
		imBtn.pressedSprite = downSpriteKey;
		imBtn.target.spriteName = imBtn.normalSprite;
		imBtn.target.MakePixelPerfect();
		imBtn.target.gameObject.transform.localScale *= imageScale;
		
		
		Vector3 scaleFactor = imBtn.target.gameObject.transform.localScale;
		imBtn.GetComponent<BoxCollider>().size = scaleFactor;
		
		
		// The collider center is half its size with y flipped, e.g. a 40x20 sprite gets a center
		// of (20, -10), so the box lies right of and below the object's origin.
		scaleFactor *= 0.5f;
		scaleFactor.y *= -1;
		
		imBtn.GetComponent<BoxCollider>().center = scaleFactor;
	}
	
	public float pixelWidth()
	{
		UIImageButton imBtn = GetComponent<UIImageButton>();
		UISprite sprite = imBtn.target;
		return sprite.gameObject.transform.localScale.x;
	}
	
	public override float wordWidth ()
	{
		return pixelWidth();
	}
	
	
	public override float relativeWordWidth ()
	{
		return pixelWidth();
	}
}
