/*
 * Base for laid-out items. The width is the renderer's world bounds width, and the relative width
 * divides out the world x scale. roundToPosition snaps x and y to whole units before placing.
 */
using UnityEngine;
public class BBLayoutItem : MonoBehaviour
{
	public bool isWord = true;
	
	public virtual float wordWidth()
	{
		return renderer.bounds.size.x;
	}
	
	public virtual float relativeWordWidth()
	{
		return renderer.bounds.size.x / transform.lossyScale.x;
	}
	
	public void roundToPosition(Vector3 pos)
	{
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}
}
