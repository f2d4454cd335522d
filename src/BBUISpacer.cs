/*
 * Places the object horizontally at a fraction of the screen width, centred on 0, e.g. 0.25 on a
 * 1024-wide screen gives -512 + 256 = -256.
 */
using System;
using UnityEngine;
public class BBUISpacer : MonoBehaviour
{
	public float normalizedXPosition = 0.5000f;
	
	private float pixelJitter;
	
	private void Start()
	{
		float height = (float)BBGameScreen.Height();
		float ratio = (float)BBGameScreen.Height() / (float)BBGameScreen.Width();
		
		float width = height / ratio;
		
		Vector3 pos = transform.localPosition;
		
		pos.x = -1 * (width / 2) + (normalizedXPosition * width);
		
		
		pos.x += UnityEngine.Random.Range(-pixelJitter / 2,pixelJitter / 2);
		
	
		transform.localPosition = pos;
	}
}
