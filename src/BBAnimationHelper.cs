using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs small animations as coroutines over game time: lerpValue goes from 0 to 1 over the given
/// seconds, then the completion runs. Without a runner the scene's helper runs them.
/// </summary>
public class BBAnimationHelper : MonoBehaviour
{
	private static BBAnimationHelper sharedInstance = null;
	
	// The latest tween started on each key; an older tween on the same key stops writing.
	private static Dictionary<object, int> tweenTokens = new Dictionary<object, int>();
	
	public static BBAnimationHelper instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBAnimationHelper)) as BBAnimationHelper;
			}
			
			return sharedInstance;
		}
	}
	
	public static void lerpMe(MonoBehaviour runner, float seconds, System.Action<float> lerpAction, System.Action completion)
	{
		runner.StartCoroutine(lerpRoutine(seconds, lerpAction, completion));
	}
	
	public static void lerpMe(float seconds, System.Action<float> lerpAction, System.Action completion)
	{
		lerpMe(instance, seconds, lerpAction, completion);
	}
	
	public static void playOnNextFrame(MonoBehaviour runner, System.Action action)
	{
		runner.StartCoroutine(nextFrameRoutine(action));
	}
	
	/// <summary>
	/// A lerp on the helper that gives way to any later tween started with the same key.
	/// </summary>
	public static void tween(object key, float seconds, System.Action<float> lerpAction, System.Action completion)
	{
		int token;
		tweenTokens.TryGetValue(key, out token);
		token++;
		tweenTokens[key] = token;
		
		lerpMe(seconds, delegate(float lerpValue) {
			if(tweenTokens[key] == token) {
				lerpAction(lerpValue);
			}
		}, delegate() {
			if(tweenTokens[key] != token) {
				return;
			}
			tweenTokens.Remove(key);
			if(completion != null) {
				completion();
			}
		});
	}
	
	private static IEnumerator lerpRoutine(float seconds, System.Action<float> lerpAction, System.Action completion)
	{
		float elapsed = 0.0f;
		
		while(elapsed < seconds)
		{
			lerpAction(elapsed / seconds);
			yield return null;
			elapsed += Time.deltaTime;
		}
		
		lerpAction(1.0f);
		completion();
	}
	
	private static IEnumerator nextFrameRoutine(System.Action action)
	{
		yield return null;
		action();
	}
}

/// <summary>
/// Tween shortcuts on transforms and game objects; a new tween of the same kind on the same
/// transform takes over from the running one.
/// </summary>
public static class BBAnimationExtensions
{
	public static void localPositionTo(this Transform theTransform, float seconds, Vector3 destination)
	{
		Vector3 start = theTransform.localPosition;
		
		BBAnimationHelper.tween((theTransform, "localPosition"), seconds, delegate(float lerpValue) {
			if(theTransform != null) {
				theTransform.localPosition = Vector3.Lerp(start, destination, lerpValue);
			}
		}, null);
	}
	
	public static void localEularAnglesTo(this Transform theTransform, float seconds, Vector3 destination)
	{
		Vector3 start = theTransform.localEulerAngles;
		
		BBAnimationHelper.tween((theTransform, "localEulerAngles"), seconds, delegate(float lerpValue) {
			if(theTransform != null) {
				theTransform.localEulerAngles = Vector3.Lerp(start, destination, lerpValue);
			}
		}, null);
	}
	
	public static void setChildrenActive(this GameObject theObject, bool active)
	{
		for(int i = 0; i < theObject.transform.childCount; i++)
		{
			theObject.transform.GetChild(i).gameObject.SetActive(active);
		}
	}
}
