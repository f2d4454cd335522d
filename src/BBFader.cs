using UnityEngine;

/// <summary>
/// Fades over game time: alpha runs to 1 (dark) with startFade and back to 0 (clear) with
/// startFadeIn. The cover, if set, is active while the fade is not clear.
/// </summary>
public class BBFader : MonoBehaviour
{
	public GameObject cover;
	public float fadeTime = 0.5f;
	public float alpha;	// 0 clear, 1 dark
	
	public GameObject target;
	public string action;
	
	public void startFade()
	{
		fadeTo(1.0f, null);
	}
	
	/// <summary>
	/// With tellTarget, the target receives the action once the fade is clear.
	/// </summary>
	public void startFadeIn(bool tellTarget)
	{
		fadeTo(0.0f, delegate() {
			if(tellTarget) {
				target.SendMessage(action);
			}
		});
	}
	
	protected void fadeTo(float destination, System.Action completion)
	{
		float start = alpha;
		
		if(cover != null) {
			cover.SetActive(true);
		}
		
		BBAnimationHelper.lerpMe(this, fadeTime, delegate(float lerpValue) {
			alpha = Mathf.Lerp(start, destination, lerpValue);
		}, delegate() {
			if(cover != null && alpha <= 0.0f) {
				cover.SetActive(false);
			}
			if(completion != null) {
				completion();
			}
		});
	}
}
