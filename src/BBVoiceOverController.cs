/*
 * Streams a narration clip for the current book section and plays or pauses it according to
 * PlayerPrefs. "BBVoiceOverEnabled" (off by default) says whether voice-over is wanted at all;
 * "BBVoiceOverIsPlaying" (on by default) says whether it plays or is paused. On each section
 * reflow a coroutine builds a URL from the configured act and the section's displayID, downloads
 * the MP3 with WWW and starts it once ready. The currentlyCreatingStream flag lets only one load
 * run at a time.
 */
using UnityEngine;
using System.Collections;

public class BBVoiceOverController : MonoBehaviour {
	/// <summary>
	/// Once a clip has started, playVoiceOver resumes it instead of loading it again.
	/// </summary>
	private bool didStartPlaying;
	private bool currentlyCreatingStream;
	/// <summary>
	/// The displayID last requested; -1 makes the next reflow load again.
	/// </summary>
	private int sectionLoaded = -1;
	public GameObject progressSpinner;
	/// <summary>
	/// The "ForceAudioClip" value last put into a URL; when the config differs, the same section
	/// loads again.
	/// </summary>
	public string forced = string.Empty;
	
	static private BBVoiceOverController sharedInstance = null;
	static public BBVoiceOverController instance {
	    get {
			
	        if (sharedInstance == null) {
	            sharedInstance = FindObjectOfType(typeof(BBVoiceOverController)) as BBVoiceOverController;
	 
	            if (sharedInstance == null){
	                Debug.Log("Could not locate a BBVoiceOverController object. You have to have exactly one BBVoiceOverController in the scene.");
					return null;
	            }
	        } 
		
	        return sharedInstance;
	    }
	}
	
	// Use this for initialization
	public void Start () {
		progressSpinner.SetActive(false);
		BBNotificationServer.instance.addObserver(gameObject, "BBVoiceOverSettingsChanged");
		BBNotificationServer.instance.addObserver(gameObject, "BBSectionDidReflow");
		// Runs the section check at once, for the section already on screen.
		BBSectionDidReflow();
	}
	
	public static bool voiceOverIsEnabled() {
		if (PlayerPrefs.GetInt("BBVoiceOverEnabled", 0) == 1) {
			return true;
		}
		return false;
	}
	
	public static bool voiceOverIsPlaying() {
		// Defaults to 1, so voice-over counts as paused only after an explicit pause.
		if (PlayerPrefs.GetInt("BBVoiceOverIsPlaying", 1) == 1) {
			return true;
		}
		return false;
	}
	
	public void BBVoiceOverSettingsChanged() {
		if (voiceOverIsEnabled()) {
			playVoiceOver();
		}
		else {
			pauseVoiceOver();
		}
		Debug.Log("FUCKFUCKFUCK");
		BBNotificationServer.instance.postNotification("BBVoiceOverSettingsDidChange");
	}
	
	public void pauseVoiceOver() {
		PlayerPrefs.SetInt("BBVoiceOverIsPlaying", 0);
		audio.Pause();
	}
	
	public void playVoiceOver() {
		PlayerPrefs.SetInt("BBVoiceOverIsPlaying", 1);
		
		// The popup is shown once, the first time playback is asked for.
		if (PlayerPrefs.GetInt("BBHasSeenVoiceOverPopup", 0) == 0) {
			PlayerPrefs.SetInt("BBHasSeenVoiceOverPopup", 1);
			showVoiceOverPopup();
		}
		if (didStartPlaying == true) {
			audio.Play();
		}
		else {
			StartCoroutine(beginAudioForCurrentScene());
		}
	}
	
	public static void togglePlayPause() {
		if (voiceOverIsPlaying()) {
			instance.pauseVoiceOver();
		}
		else {
			instance.playVoiceOver();
		}
	}
	
	public void BBSectionDidReflow() {
		if (BBConfigManager.instance.boolForKey("dont play audio")) { return; }
		if (voiceOverIsEnabled() == false) { return; }
		
		if (forced != (BBConfigManager.instance.stringForKey("ForceAudioClip") ?? string.Empty)) {
			sectionLoaded = -1;
		}
		// A reflow of the section already loaded does nothing.
		if (sectionLoaded == BBGameController.instance.section.displayID) {
			return;
		}
		sectionLoaded = BBGameController.instance.section.displayID;
		StartCoroutine(beginAudioForCurrentScene());
	}
	
	IEnumerator beginAudioForCurrentScene() {
		// Waits a frame, then waits while another load runs, before taking the flag. Each exit
		// below clears the flag, or later loads would wait forever.
		yield return null;
		while (currentlyCreatingStream == true) {
			yield return null;
		}
		 
		currentlyCreatingStream = true;
		// Stops and drops the old clip first, so narration from the last section cannot go on
		// playing.
		audio.Stop();
		audio.clip = null;
		didStartPlaying = false;
		
		Debug.Log("beginAudioForCurrentScene");
		if (setAudioClipForCurrentSceneFromDisk() == false) {
			
			string act = BBConfigManager.instance.stringForKey("TrialOfTheCloneAct");
			string scene = string.Empty + BBGameController.instance.section.displayID;
			
			Debug.Log("thing " + act + " " + scene);

			// An act or scene that is empty or "0" ends the load with no clip.
			if (act.Length < 1 || act == "0") { 
				progressSpinner.SetActive(false);
				currentlyCreatingStream = false;	
				yield break; 
			}
			if (scene.Length < 1 || scene == "0") { 
				progressSpinner.SetActive(false);
				currentlyCreatingStream = false;
				yield break; 
			}
		
			string url = clipURLForActScene(act, scene);
			Debug.Log("beginAudioForCurrentScene:" + url);
			WWW webAudio = new WWW(url);
			progressSpinner.SetActive(true);
			// Asks for a 2D streaming MPEG clip, so the clip exists before the download finishes.
			audio.clip = webAudio.GetAudioClip(false, true, AudioType.MPEG);
			yield return webAudio;
			// A failed download leaves a clip that never becomes ready: it is dropped below.
			if (!string.IsNullOrEmpty(webAudio.error)) { audio.clip = null; }
		}
		
		progressSpinner.SetActive(true);
		
		if (audio.clip == null) {
			progressSpinner.SetActive(false);
			currentlyCreatingStream = false;
			yield break;
		}
		
		// Waits frame by frame until the stream can play.
		while (audio.clip.isReadyToPlay == false) {
			yield return null;
		}
		
		progressSpinner.SetActive(false);
		// When paused, the clip loads but is not played. didStartPlaying stays false, so a later
		// playVoiceOver loads it again.
		if (voiceOverIsPlaying()) {
			audio.Play();
			didStartPlaying = true;
			Debug.Log("audio: " + audio.clip.length);
		}
		// Stops the clip if voice-over was turned off during the load.
		if (voiceOverIsEnabled() == false) {
			audio.Stop();
		}
		currentlyCreatingStream = false;
	}
	
	public bool setAudioClipForCurrentSceneFromDisk() {
		return false;
	}
	
	public void showVoiceOverPopup() {
		// On Android the popup has two buttons, and the second calls cancelVO; elsewhere only one
		// button is shown.
		if (Application.platform == RuntimePlatform.Android) {
			BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("voiceover popup note android"));
			BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("voiceover popup yes android"));
			BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("voiceover popup no android"));
			BBUIPopupPanel.sharedPopupPanel.buttonCount = 2;
		}
		else {
			BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("voiceover popup note"));
			BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
			BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("voiceover popup note yes"));
		}	

		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "nop", gameObject);
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(1, "cancelVO", gameObject);
		BBUIPopupPanel.sharedPopupPanel.showPopup();
	}
	
	/// <summary>
	/// Posts the notification this object observes, so BBVoiceOverSettingsChanged runs and pauses
	/// playback.
	/// </summary>
	public void cancelVO() {
		PlayerPrefs.SetInt("BBVoiceOverEnabled", 0);
		BBNotificationServer.instance.postNotification("BBVoiceOverSettingsChanged");
	}
	
	/// <summary>
	/// Example: base "B/", act "2", scene "5" give "B/Act2/Act2_5.mp3"; with ForceAudioClip set to
	/// "X" the result is "B/Act2/X.mp3". It also stores forced for BBSectionDidReflow to compare.
	/// </summary>
	public static string clipURLForActScene(string act, string scene) {
		string baseURL = BBConfigManager.instance.stringForKey("voice over base url");
		instance.forced = BBConfigManager.instance.stringForKey("ForceAudioClip");
		
		if (string.IsNullOrEmpty(instance.forced)) {
			instance.forced = string.Empty;
			baseURL = baseURL + "Act" + act + "/Act" + act + "_" + scene + ".mp3";
			return baseURL;
		}
		
		baseURL = baseURL + "Act" + act + "/" + instance.forced + ".mp3";
		return baseURL;
	}
}
