/*
 * Owns every game sound. Start adds one AudioSource per clip to this object, and each public Play
 * method starts the matching source. Background music cycles through bgSoundClip in order,
 * starting from a random index. Update watches the current track, eases its volume toward
 * trgVolumeForBgSound and moves to the next track when one ends. PlayBGSound turns that cycling
 * on, and StopBGSound, also called by playTakeOff, turns it off.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Must hold at least TOTAL_NUM_OF_BG clips, since indices 0..4 are read.
	/// </summary>
	public AudioClip[] bgSoundClip;
	private AudioSource bgSoundSource;
	private int currentBGIndex;
	
	public AudioClip wallExtrudeClip;
	private AudioSource wallExtrudeSoundSource;
	
	public AudioClip gridUnfoldClip;
	private AudioSource gridUnfoldSoundSource;
	
	public AudioClip takeOffClip;
	private AudioSource takeOffSoundSource;
	
	public AudioClip backFromTakeOffClip;
	private AudioSource backFromTakeOffSoundSource;
	
	public AudioClip timesUpClip;			//	for time up animation
	private AudioSource timesUpSoundSource;
	
	public AudioClip timesDownClip;			//	for time down animation
	private AudioSource timesDownSoundSource;
	
	public AudioClip pageTransitionClip;	//	as user moves through the story levels
	private AudioSource pageTransitionSoundSource;
	
	public AudioClip newScreenClip;			//	brand new screen from the beginning
	private AudioSource newScreenSoundSource;
	
	public AudioClip timesOverClip;
	private AudioSource timesOverSoundSource;
	
	public AudioClip buttonClip;			//		start, credits buttons
	private AudioSource buttonSoundSource;
	
	public AudioClip tryAgainButtonClip;	//		try-again
	private AudioSource tryAgainButtonSoundSource;
	
	public AudioClip backSoundClip;			//		back to screnn
	private AudioSource backSoundSource;
	
	public AudioClip highScoreSoundClip;
	private AudioSource highScoreSoundSource;
	
	private bool isBGSoundOn;
	private float trgVolumeForBgSound = 1;
	
	/// <summary>
	/// Number of background tracks cycled; the index wraps to 0 when it reaches this value.
	/// </summary>
	private int TOTAL_NUM_OF_BG = 5;


	//*** lifecycle
	void Start()
	{
        // Random.Range with ints excludes the maximum, giving 0..4. PlayBGSound advances before
        // playing, so a pick of 4 starts on track 0.
        currentBGIndex = Random.Range(0, TOTAL_NUM_OF_BG);
		Debug.Log ("current bg index: " + currentBGIndex);
		
		//*** add sources 
		bgSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		// PlayBGSound replaces this clip before anything plays.
		bgSoundSource.clip = bgSoundClip[currentBGIndex];
		
		timesOverSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		timesOverSoundSource.clip = timesOverClip;
		
		wallExtrudeSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		wallExtrudeSoundSource.clip = wallExtrudeClip;
		
		gridUnfoldSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		gridUnfoldSoundSource.clip = gridUnfoldClip;
		
		takeOffSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		takeOffSoundSource.clip = takeOffClip;
		
		backFromTakeOffSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		backFromTakeOffSoundSource.clip = backFromTakeOffClip;
		
		timesUpSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		timesUpSoundSource.clip =  timesUpClip;
		
		timesDownSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		timesDownSoundSource.clip =  timesDownClip;
		
		newScreenSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		newScreenSoundSource.clip =  newScreenClip;
		
		pageTransitionSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		pageTransitionSoundSource.clip =  pageTransitionClip;
		
		buttonSoundSource  =gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		buttonSoundSource.clip =  buttonClip;
		
		tryAgainButtonSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		tryAgainButtonSoundSource.clip =  tryAgainButtonClip;
		
		backSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		backSoundSource.clip =  backSoundClip;
		
		highScoreSoundSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		highScoreSoundSource.clip =  highScoreSoundClip;
	}
	
	void Update()
	{
		if (isBGSoundOn) {
			//*** volume
			if (bgSoundSource.volume != trgVolumeForBgSound) {
				float delta = (trgVolumeForBgSound - bgSoundSource.volume) * 0.06f;
				if (Mathf.Abs(delta) > 0.005f) {
					bgSoundSource.volume += delta;
				} else {
					bgSoundSource.volume = trgVolumeForBgSound;
				}
			}
			
			//*** check end of sound
			if (!bgSoundSource.isPlaying) {
				Debug.Log ("============ DETECTED END OF SOUND");
				ChangeBGSound();
			}
		}
	}
	
	//*** BGSound
	public void PlayBGSound() {
		// Keeps a second call from skipping a track while music is already playing.
		if (bgSoundSource.isPlaying) return;			//	protection
		
		//*** sound
		currentBGIndex ++;
		if (currentBGIndex >= TOTAL_NUM_OF_BG) currentBGIndex = 0;
		
		bgSoundSource.clip = bgSoundClip[currentBGIndex];
		// Resets the fade target that StopBGSound set to 0.
		trgVolumeForBgSound = 1;
		bgSoundSource.Play ();

		isBGSoundOn = true;
	}
	
	public void ChangeBGSound() {
		currentBGIndex ++;
        if (currentBGIndex >= TOTAL_NUM_OF_BG) currentBGIndex = 0;

		// Stopping before the clip swap makes the source restart from the beginning of the new
		// clip.
		bgSoundSource.Stop();
		bgSoundSource.clip = bgSoundClip[currentBGIndex];
		bgSoundSource.Play ();
	}
	
	public void StopBGSound() {
		trgVolumeForBgSound = 0;
		
		// Stops at once; Update only fades while isBGSoundOn is true, so clearing it here means no
		// fade runs.
		bgSoundSource.Stop();
		isBGSoundOn = false;
	}
	
	public void playWallExtrude() {
		wallExtrudeSoundSource.Play ();
	}
	
	public void playGridUnfold() {
		gridUnfoldSoundSource.Play ();
	}
	
	public void playTakeOff() {
		// Stops the background music first so it never overlaps the take-off sound.
		StopBGSound();
		
		takeOffSoundSource.Play();		//	taken care of stopping bg sound
	}
	
	public void playBackFromTakeOff() {
		backFromTakeOffSoundSource.Play();
	}
	
	public void PlayTimesUp() {
		timesUpSoundSource.Play ();
	}
	
	public void PlayTimesDown() {
		timesDownSoundSource.Play ();
	}
	
	public void PlayPageTransition() {
		pageTransitionSoundSource.Play ();
	}
	
	public void PlayTimesOver() {
		timesOverSoundSource.Play ();
	}
	
	public void PlayButton() {					//		start, credits, back-to-game buttons
		buttonSoundSource.Play ();
	}
	
	public void PlayTryAgainButton() {			//		tryagain button
		tryAgainButtonSoundSource.Play();
	}
	
	public void PlayNewScreen() {
		newScreenSoundSource.Play ();
	}
	
	public void PlayBack() {			//		when walk background is settled
		backSoundSource.Play ();
	}
	
	public void PlayHighScore() {
		highScoreSoundSource.Play();
	}
}
