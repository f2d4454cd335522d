/*
 * Keeps a pool of inactive word objects for text layout. The first access to instance finds the
 * scene's BBWordPool, fills the pool with preloadBufferSize words and selects the regular font.
 * nextAvailableWord takes the front entry and sets its font, size and text; returned items are
 * deactivated and parented back under the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBWordPool : MonoBehaviour
{
	public GameObject wordPrefab;
	public Font currentFont;
	public int preloadBufferSize = 100; // Instantiate faster if the system asks for a ton of words to start.
	public float fontSize = 20.0f;
	private List<BBLayoutWord> pool = new List<BBLayoutWord>();
	private static BBWordPool sharedInstance = null;
	
	public static BBWordPool instance {
		get {
			if (sharedInstance == null) {

				// Lookup and preloading happen once, and later accesses reuse the cached instance;
				// a failed lookup is retried on the next access.
				sharedInstance = FindObjectOfType(typeof(BBWordPool)) as BBWordPool;
				
				if (sharedInstance == null) {
					Debug.Log ("Could not locate a BBWordPool object. You have to have exactly one BBWordPool in the scene.");
					return null;
				}
				
				sharedInstance.preloadPool();

			}
			
			return sharedInstance;
		}
	}
	
	public void changeFont(BBTextStyle newStyle)
	{
		if(newStyle == BBTextStyle.NORMAL) {
			currentFont = BBFontController.instance.regularTextFont();
		} else if(newStyle == BBTextStyle.BOLD) {
			currentFont = BBFontController.instance.boldTextFont();
		} else if(newStyle == BBTextStyle.ITALIC) {
			currentFont = BBFontController.instance.italicTextFont();
		}
	}
	
	private void preloadPool()
	{
		for(int i = 0; i < preloadBufferSize; i++) {
			addNewWordToPool();
		}
		changeFont(BBTextStyle.NORMAL);
	}

	void addNewWordToPool()
	{
		GameObject newWord = (GameObject)Instantiate (wordPrefab);
		newWord.transform.parent = transform;
		newWord.SetActive(false);
		BBLayoutWord layoutWord = newWord.GetComponent<BBLayoutWord>();
		layoutWord.cacheMesh();
		pool.Add (layoutWord);
	}
	
	public BBLayoutWord nextAvailableWord(string word)
	{
		if(pool.Count == 0) {
			// An empty pool grows by ten new words at a time.
			for(int i = 0; i < 10; i++) {
				addNewWordToPool();
			}
		}
		
		BBLayoutWord availableWord = pool[0];
		pool.RemoveAt(0);
		
		// The font is whatever changeFont last chose, so a style change affects only words taken
		// after it.
		availableWord.setMeshFont(currentFont);
		availableWord.name = word;
		availableWord.setFontSize(fontSize);
		availableWord.setContent(word);
		
		return availableWord;
	}

	public void returnWordsToPool (List<BBLayoutItem> words)
	{
		foreach (BBLayoutItem word in words) {
			returnWordToPool(word);
		}
	}

	public void returnWordToPool (BBLayoutItem word)
	{
		// Only items marked as words go back into the pool; other layout items are ignored.
		if(!word.isWord) return;

		word.gameObject.SetActive(false);		
		word.gameObject.transform.parent = transform;
		pool.Add (word as BBLayoutWord);
	}
}
