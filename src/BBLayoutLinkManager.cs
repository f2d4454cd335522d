using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out the link buttons of the laid-out section. Each button is made from linkButtonPrefab
/// (BBLayoutImage, UIImageButton with a target sprite, BoxCollider, BBStoryLinkAction,
/// BBLinkButtonSoundAction) and reused after clearLinks. A blocked link shows the blocked sprite.
/// </summary>
public class BBLayoutLinkManager : MonoBehaviour
{
	public GameObject linkButtonPrefab;
	public BBMasterLayout linkDelegate;
	public float linkScaleFactor = 1;
	
	private List<BBLayoutImage> activeLinks = new List<BBLayoutImage>();
	private List<BBLayoutImage> pool = new List<BBLayoutImage>();
	
	/// <summary>
	/// The button is active and scaled by linkScaleFactor; the layout line places it.
	/// </summary>
	public BBLayoutImage buttonForStorylink(BBStoryLink link)
	{
		BBLayoutImage button;
		
		if (pool.Count > 0)
		{
			button = pool[0];
			pool.RemoveAt(0);
		}
		else
		{
			GameObject buttonObject = (GameObject)Instantiate(linkButtonPrefab);
			buttonObject.transform.parent = transform;
			button = buttonObject.GetComponent<BBLayoutImage>();
		}
		
		// Set here, not only in the button's Start, so the word pool never takes it back.
		button.isWord = false;
		button.gameObject.SetActive(true);
		
		BBStoryLinkAction linkAction = button.GetComponent<BBStoryLinkAction>();
		linkAction.storyLink = link;
		linkAction.linkDelegate = linkDelegate;
		
		// Scaled from the prefab's scale, since linkScaleFactor can change between layouts.
		applyLook(button, linkButtonPrefab.GetComponent<BBLayoutImage>().imageScale * linkScaleFactor);
		
		activeLinks.Add(button);
		return button;
	}
	
	/// <summary>
	/// adjustSprite sets the sprite to its pixel size times imageScale, and the collider to match.
	/// </summary>
	private void applyLook(BBLayoutImage button, float imageScale)
	{
		button.imageScale = imageScale;
		
		if (button.GetComponent<BBStoryLinkAction>().storyLink.isBlock())
		{
			button.adjustSprite("linkButtonBlocked", "linkButtonBlocked");
		}
		else
		{
			button.adjustSprite("linkButton", "linkButtonDown");
		}
	}
	
	public void clearLinks()
	{
		foreach (BBLayoutImage button in activeLinks)
		{
			button.gameObject.SetActive(false);
			button.transform.parent = transform;
		}
		
		// Back at the front, in order, so the next layout gives each link the button it had.
		pool.InsertRange(0, activeLinks);
		activeLinks.Clear();
	}
	
	/// <summary>
	/// After the buttons moved, their sprites are told to rebuild where they now are.
	/// </summary>
	public void notifyLinks()
	{
		foreach (BBLayoutImage button in activeLinks)
		{
			button.gameObject.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void preloadLinkSections()
	{
		foreach (BBLayoutImage button in activeLinks)
		{
			button.GetComponent<BBStoryLinkAction>().preloadSection();
		}
	}
	
	/// <summary>
	/// Shows each button as its link now is, e.g. blocked once its roll is done.
	/// </summary>
	public void refreshLinks()
	{
		foreach (BBLayoutImage button in activeLinks)
		{
			applyLook(button, button.imageScale);
		}
	}
}
