/*
 * Plays sound effects and moves between background and combat music in response to notifications.
 * PlayerPrefs settings set effectsOn and musicOn. Each BBPlay handler, named after its
 * notification, sends a clip to playClipWithPitch, which uses the first idle source in sources.
 * Music is switched through two BBSoundFader objects that ramp the volume. The object lives on
 * across scene loads and registers its observers again after each load.
 */
using UnityEngine;

public class BBSoundFX : MonoBehaviour {
	
	public bool 		effectsOn = true;
	public bool			musicOn = true;
	
	public AudioClip	buttonClick; 
	public AudioClip	pageFlip;
	public AudioClip	theEnd;
	public AudioClip	trade;
	public AudioClip	fight;
	public AudioClip	roll;
	public AudioClip	combatHit;
	public AudioClip	backgroundMusic;
	public AudioClip	battleMusic;
	public BBSoundFader musicSourceBackground;
	public BBSoundFader musicSourceCombat;
	/// <summary>
	/// A pool: at most sources.Length effects play at once, and a sound is dropped when every
	/// source is busy.
	/// </summary>
	public AudioSource[]	sources;
		
	void Start () {
		
		loadFromConfig();
		DontDestroyOnLoad(gameObject);
		BBSoundSettingsChanged();
		setupObservers();
	}
	
	void loadFromConfig() {
		
		// Clips set in the inspector on the faders are kept; these fields only fill empty ones.
		if (musicSourceBackground.audio.clip == null) { musicSourceBackground.audio.clip = backgroundMusic; }
		if (musicSourceCombat.audio.clip == null) { musicSourceCombat.audio.clip = battleMusic; }
	}
	
	void setupObservers() {
		// With no notification server, nothing is registered; OnLevelWasLoaded tries again later.
		if (BBNotificationServer.instance == null) {
			return;
		}
		
		BBNotificationServer.instance.addObserver(gameObject, "BBCrossfadeToNothing");
		BBNotificationServer.instance.addObserver(gameObject, "BBSoundSettingsChanged");
		BBNotificationServer.instance.addObserver(gameObject, "BBCrossfadeToBackground");
		BBNotificationServer.instance.addObserver(gameObject, "BBCrossfadeToCombat");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayRoll");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayPageFlip");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayBoxCheck");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayFight");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayTradeSound");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayCombatHit");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayWhipHit");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayActivate");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayTheEnd");
	}
	
	void OnLevelWasLoaded (int level) {
		
		// Registration runs again 0.25 s after each load, through Invoke.
		Invoke("setupObservers", 0.25f);

		BBSoundSettingsChanged();
	}
	
	public void BBCrossfadeToNothing() {
		if (musicOn == false) {
			return; 
		}
		musicSourceBackground.fadeOut();
		musicSourceCombat.fadeOut();
	}
	
	public void BBCrossfadeToBackground() {
		musicSourceCombat.fadeOut();
		// Combat music always fades out, but background music fades in only when it is not limited
		// to menus and music is on.
		if (BBConfigManager.instance.boolForKey("backgroundMusicOnlyInMenu")) {
			return;
		}
		if (musicOn == false) {
			return; 
		}
		musicSourceBackground.fadeIn();
	}
	
	public void BBCrossfadeToCombat() {
		musicSourceBackground.fadeOut();
		if (BBConfigManager.instance.boolForKey("backgroundMusicOnlyInMenu")) {
			return;
		}
		if (musicOn == false) {
			return; 
		}
		musicSourceCombat.fadeIn();
	}
	
	public void BBSoundSettingsChanged() {
		// Both keys default to 0, so effects and music stay off until they are turned on.
		if (PlayerPrefs.GetInt("BBSoundEffectsOn",0) == 0) {
			effectsOn = false;
		}
		else {
			effectsOn = true;
		}
		
		if (PlayerPrefs.GetInt("BBMusicOn",0) == 0) {
			musicOn = false;
			musicSourceBackground.fadeOut();
			musicSourceCombat.fadeOut();
		}
		else {
			musicOn = true;
			if (musicSourceBackground.audio.isPlaying == false) {
				// Background music starts only for level index 1 or an index above 2, and only
				// when it is not already playing, so a running track is not restarted.
				if (Application.loadedLevel == 1 || Application.loadedLevel > 2) {
					musicSourceBackground.fadeIn();
				}
			}
		}
	}
	
	/// <summary>
	/// The config value names a file. ".caf" is removed and the clip is loaded from Resources, so
	/// "hit.caf" becomes "Media/soundFX/hit". An empty key or an empty value plays nothing.
	/// </summary>
	public void playSoundWithKey(string soundKey) {
		if (soundKey == null || soundKey.Length < 1) {
			return;
		}
		
		string soundFileName = BBConfigManager.instance.stringForKey(soundKey);
		if (soundFileName == null || soundFileName.Length < 1) {
			return;
		}
		
		soundFileName = soundFileName.Replace(".caf", string.Empty);
		
		AudioClip clip = Resources.Load("Media/soundFX/" + soundFileName) as AudioClip;
		playClip(clip);
	}
		
	public void BBPlayBoxCheck () {
		playClip(buttonClick);
	}
	
	public void BBPlayTradeSound () {
		playClip(trade);
	}
	
	public void BBPlayTheEnd() {
		playClip(theEnd);
	}
	
	public void BBPlayRoll () {
		playClip(roll);
	}
	
	public void BBPlayCombatHit () {
		playClip(combatHit);
	}
	
	/// <summary>
	/// Reuses the combat-hit clip at pitch 1.3.
	/// </summary>
	public void BBPlayWhipHit () {
		playClipWithPitch(combatHit, 1.3f);
	}
	
	public void BBPlayPageFlip () {
		playClip(pageFlip);
	}
	
	public void BBPlayFight () {
		
		playClip(fight);
	}
	
	public void BBPlayActivate () {
		playClip(buttonClick);
	}
	
	
	public void playClip(AudioClip clip) {
		playClipWithPitch(clip, 1.0f);
	}
	
	public void playClipWithPitch(AudioClip clip, float pitch) {
		if (effectsOn == false) {
			return;
		}
		
		foreach (AudioSource source in sources) {
			if (source.isPlaying == true) {
				continue;
			}
			
			source.clip = clip;
			source.Play();
			// Every call sets the pitch, so a pitch left from an earlier sound never carries over.
			source.pitch = pitch;
			return;
		}
	}
}
