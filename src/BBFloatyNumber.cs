/*
 * Spawns rising, fading text labels: a hidden template clones its prefab as a sibling at its own
 * position and scale and hands it the text, and the clone then floats up, fades out and destroys
 * itself.
 */
using UnityEngine;

public class BBFloatyNumber : MonoBehaviour
{
	
	public GameObject prefab;
	public float floatDistance = 100;
	public float floatTime = 3;
	 private Vector3 startPosition;
	 private Color startColor;
	 private UILabel label;
	
	void Start()
	{
		// Alpha is set to zero so the template itself never shows, and its position becomes the
		// float's starting point.
		if(label == null)
		{
			label = GetComponent<UILabel>();
			startColor = label.color;
			startColor.a = 0;
			label.color = startColor;
			startPosition = transform.localPosition;
		}
	}
	
	public void makeNewFloaty(string content)
	{
		GameObject fresh = NGUITools.AddChild(transform.parent.gameObject, prefab);
		fresh.transform.localPosition = transform.localPosition;
		fresh.transform.localScale = transform.localScale;
		fresh.SendMessage("setContent", content);
	}
	
	public void setContent(string content)
	{
		// A clone receives setContent straight after being added, before its Start runs, so the
		// same setup is repeated here.
		if(label == null)
		{
			label = GetComponent<UILabel>();
			startColor = label.color;
			startColor.a = 0;
			label.color = startColor;
			startPosition = transform.localPosition;
		}
		
		startColor.a = 1;
		label.color = startColor;
		label.text = content;
		
		Vector3 halfway = startPosition;
		Vector3 destinationPosition = startPosition;
		
		halfway.y += floatDistance / 2;
		destinationPosition.y += floatDistance;
		
		// Uses two halves of floatTime: e.g. distance 100 and time 3 rise 50 units fully opaque
		// over 1.5 s, then 50 more while alpha falls from 1 to 0, and then the object is
		// destroyed.
		BBAnimationHelper.lerpMe(floatTime / 2,delegate(float lerpValue) {
			transform.localPosition = Vector3.Lerp(startPosition, halfway, lerpValue);
		}, delegate() {
			BBAnimationHelper.lerpMe(floatTime / 2, delegate(float lerpValue) {
				transform.localPosition = Vector3.Lerp(halfway, destinationPosition, lerpValue);
				startColor.a = Mathf.Lerp(1,0,lerpValue);
				label.color = startColor; 
			}, delegate() {
				Destroy(gameObject);		
			});
		});
	}
}
