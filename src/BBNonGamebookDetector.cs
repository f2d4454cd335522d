/*
 * Destroys its own object at Start according to the current book type. With both flags set it is
 * always destroyed; with neither it always stays.
 */
using UnityEngine;

public class BBNonGamebookDetector : MonoBehaviour {

	public bool destroyIfGameBook;
	public bool destroyIfNotGameBook = true;
	
	// Use this for initialization
	void Start () {
	
		if(destroyIfNotGameBook)
		{
			if(BBGameController.instance.nonGameBook)
			{
				Destroy(gameObject);
			}
		}
		
		if(destroyIfGameBook)
		{
			if(!BBGameController.instance.nonGameBook)
			{
				Destroy(gameObject);
			}
		}
	}
}
