using UnityEngine;
using System.Collections;

/// <summary>
/// Fades one AudioSource in or out over fadeTime seconds, stopping it once the target volume is 0.
/// </summary>
public class BBSoundFader : MonoBehaviour {
	public float fadeTime = 0.75f;
	public float playVolume = 0.65f;
	


	
	public void fadeIn () {
		// A fade still running would fight this one, and a fade-out would stop the music at its end.
		StopAllCoroutines();
		// Starts just above silence so the lerp ramps up audibly instead of starting from the
		// previous volume.
		audio.volume = 0.001f;
		audio.Play();
		
		StartCoroutine(crossfade(playVolume));
	}
	
	public void fadeOut() {
		StopAllCoroutines();
		StartCoroutine(crossfade(0));
	}
	
	IEnumerator crossfade(float finalVolume) {
		float	fStartTime	= Time.time;
		float	fLerpLength	= fadeTime;
		float	fCurrLerp	= (Time.time - fStartTime)/fLerpLength;
		float startVolume = audio.volume;
		
		// Steps every 0.05 s; one step past 1 is taken, which Mathf.Lerp clamps to the final
		// volume.
		while (fCurrLerp <= 1) {
			fCurrLerp = (Time.time - fStartTime)/fLerpLength;
			audio.volume = Mathf.Lerp(startVolume, finalVolume, fCurrLerp);	
			yield return new WaitForSeconds(0.05f);
		}
		
		if (finalVolume == 0) {
			audio.Stop();
		}
	}
}
