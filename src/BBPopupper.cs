using UnityEngine;

/// <summary>
/// Pops a transform in by growing it from nothing to full size, and out by shrinking it away.
/// </summary>
public class BBPopupper
{
	public static float popTime = 0.25f;
	public static float overshoot = 0.1f;
	
	public static void lerpPop(Transform popTransform)
	{
		popTransform.localScale = Vector3.zero;
		
		// Grows a little past full size halfway through, then settles at one.
		BBAnimationHelper.tween((popTransform, "localScale"), popTime, delegate(float lerpValue) {
			if(popTransform != null) {
				popTransform.localScale = Vector3.one * (lerpValue + 4.0f * lerpValue * (1.0f - lerpValue) * overshoot);
			}
		}, null);
	}
	
	public static void lerpUnpop(Transform popTransform, System.Action completion = null)
	{
		Vector3 start = popTransform.localScale;
		
		BBAnimationHelper.tween((popTransform, "localScale"), popTime, delegate(float lerpValue) {
			if(popTransform != null) {
				popTransform.localScale = Vector3.Lerp(start, Vector3.zero, lerpValue);
			}
		}, completion);
	}
}
