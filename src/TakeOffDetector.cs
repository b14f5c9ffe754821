/*
 * Listens to the microphone and raises OnTakeOffIsDetected when a sustained sound pattern is
 * heard. Setup decides whether detection is available, starts a muted looping microphone clip and
 * puts the state machine in STEP_INIT; StartDetection then lets Update run. Each frame, Update
 * reads the clip's spectrum and averages two bin ranges into smoothed levels freqValue1 and
 * freqValue2. It then steps the machine: INIT waits for both levels to stay low, DETECTING waits
 * for both to stay high, and DETECTED fires the event once and idles until ToggleToDetectorInit
 * runs again. Debug mode adds on-screen GUIText readouts.
 */
using System;
using UnityEngine;

public class TakeOffDetector : MonoBehaviour
{
	public delegate void TakeOffAction();
	public static event TakeOffAction OnTakeOffIsDetected;
	

	private enum Detector_Step {
		STEP_INIT,
		STEP_DETECTING_TAKEOFF,
		STEP_DETECTED_TAKEOFF
	}
	
	private bool isDetectorAvailable;
	/// <summary>
	/// Seconds of quiet needed in STEP_INIT. Update counts frames at 30 per second, so this means
	/// 150 qualifying frames.
	/// </summary>
	private const int init_time_second = 5;
	/// <summary>
	/// Seconds of loud input needed in STEP_DETECTING_TAKEOFF: 18 × 30 = 540 frames.
	/// </summary>
	private const int detect_time_second = 18;

	
	private bool isDetectorOn;
	private GUIText countTimeText;
	private GUIText statusText;
	
	private GUIText freqValue1Text;
	private GUIText freqValue2Text;
	
	private AudioSource audioSauce;
	
	private float freqValue1;
	private float freqValue2;
	
	private Detector_Step currentDetectorStep;
	private int countDetectorInit;
	private int countDetectorTakeOff;
	
	/// <summary>
	/// The Init pair is the upper limit for quiet and the other pair is the lower limit for
	/// take-off; Setup replaces all four in desktop detector mode.
	/// </summary>
	private float takeoffInitLevelValue1 = 8;
	private float takeoffInitLevelValue2 = 2000;
	private float takeoffLevelValue1 = 10;
	private float takeoffLevelValue2 = 3000;
	
	/// <summary>
	/// Inclusive spectrum bin ranges averaged for freqValue1 (15..25) and freqValue2 (85..95), 11
	/// bins each.
	/// </summary>
	private int range1_1 = 15;
	private int range1_2 = 25;
	private int range2_1 = 85;
	private int range2_2 = 95;

	/// <summary>
	/// Filled by GetSpectrumData, whose array length must be a power of two between 64 and 8192;
	/// WINDOW_SIZE meets that.
	/// </summary>
	public float[] spectrum = new float[WINDOW_SIZE];
    public const float freq = 24000;
	private string CurrentAudioInput = "Built-in Microphone";
	/// <summary>
	/// Scales the averaged bin value before smoothing.
	/// </summary>
	private float multifly = 10000;
	private const int WINDOW_SIZE = 8192;

	
	//*** lifecycle
	void Start() {
	}
	
	public void Setup() {
		if (GameData.TURN_ON_DETECTION) {
			if (GameData.isRemoteMode) {
				// Off-device, detection runs only when the desktop flag is set, and that flag also
				// swaps in the desktop thresholds below.
				isDetectorAvailable = GameData.PUSH_USE_DETECTOR_FOR_DESKTOP ? true : false;

				//*** change the level if it should play in Mac
				if (GameData.PUSH_USE_DETECTOR_FOR_DESKTOP) {
					takeoffInitLevelValue1 = 20;
					takeoffInitLevelValue2 = 50;
					
					takeoffLevelValue1 = 100;
					takeoffLevelValue2 = 100;
				}
				
			} else {
				isDetectorAvailable = true;
			}
		} else {
			isDetectorAvailable = false;
		}
		
		if (isDetectorAvailable) {
			if (GameData.USE_DETECTOR_DEBUG_MODE) {
				SetupUI();
			}
			StartMic();
		}

		// Runs even when no detector is available, so the counters and step are always reset;
		// ToggleToDetectorInit tolerates a missing statusText for that case.
		ToggleToDetectorInit();
	}
	
	public void StartMic() {
		// Creates the source only once; after StopMic destroys it, a later call builds a new one.
		if (!audioSauce) {
			audioSauce = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			// Records the named device into a 1-second looping clip at 24000 Hz, matching the freq
			// constant used in Update.
			audioSauce.clip = Microphone.Start(CurrentAudioInput, true, 1, 24000);
			
			audioSauce.loop = true;
			// Muted so the playing microphone clip can be analysed without being heard.
			audioSauce.mute = true;
		}
    }
	
	public void StopMic() {
		// Ends recording and removes the source, after which Update returns early until StartMic
		// rebuilds it.
		Microphone.End(CurrentAudioInput);
		
		if (audioSauce) {
			audioSauce.clip = null;
			Destroy(audioSauce);
		}
	}
	
	private void SetupUI() {
		float scaleFactor = GameData.isRemoteMode ? 2f : 1f;
		
		float heightStart = 0.88f;
		
		//*** count
		GameObject _countClone = new GameObject("GUIText");
		countTimeText = (GUIText)_countClone.AddComponent(typeof(GUIText));
		countTimeText.transform.position = new Vector3(0.1f, heightStart + 0.05f, 0);
		countTimeText.fontSize = Mathf.FloorToInt(14 * scaleFactor);
		// The counts are frames, so dividing by 30 shows them as seconds.
		countTimeText.text = "Count: " + (countDetectorTakeOff / 30f).ToString() + " - " + detect_time_second.ToString();
		
		//*** status
		GameObject _statusClone = new GameObject("GUIText");
		statusText = (GUIText)_statusClone.AddComponent(typeof(GUIText));
		statusText.transform.position = new Vector3(0.6f, heightStart + 0.05f, 0);
		statusText.fontSize = Mathf.FloorToInt(14 * scaleFactor);
		statusText.text = "Status: detecting...";
		
		//*** range1
		GameObject _range1TextClone = new GameObject("GUIText");
		GUIText range1Text = (GUIText)_range1TextClone.AddComponent(typeof(GUIText));
		range1Text.transform.position = new Vector3(0.1f, heightStart, 0);
		range1Text.fontSize = Mathf.FloorToInt(14 * scaleFactor);
		range1Text.text = "Range: " + range1_1.ToString() + " - " + range1_2.ToString();
		
		//*** freq value1
		GameObject _freqValue1Clone = new GameObject("GUIText");
		freqValue1Text = (GUIText)_freqValue1Clone.AddComponent(typeof(GUIText));
		freqValue1Text.transform.position = new Vector3(0.6f, heightStart, 0);
		freqValue1Text.fontSize = Mathf.FloorToInt(18 * scaleFactor);
		
		//*** range2
		GameObject _range2TextClone = new GameObject("GUIText");
		GUIText range2Text = (GUIText)_range2TextClone.AddComponent(typeof(GUIText));
		range2Text.transform.position = new Vector3(0.1f, heightStart - 0.05f, 0);
		range2Text.fontSize = Mathf.FloorToInt(14 * scaleFactor);
		range2Text.text = "Range: " + range2_1.ToString() + " - " + range2_2.ToString();
		
		//*** freq value2
		GameObject _freqValue2Clone = new GameObject("GUIText");
		freqValue2Text = (GUIText)_freqValue2Clone.AddComponent(typeof(GUIText));
		freqValue2Text.transform.position = new Vector3(0.6f, heightStart - 0.05f, 0);
		freqValue2Text.fontSize = Mathf.FloorToInt(18 * scaleFactor);
		
		//*** levels
		GameObject _levelClone = new GameObject("GUIText");
		GUIText levelText = (GUIText)_levelClone.AddComponent(typeof(GUIText));
		levelText.transform.position = new Vector3(0.1f, heightStart - 0.1f, 0);
		levelText.fontSize = Mathf.FloorToInt(14 * scaleFactor);
		levelText.text = "v0.6, Level: " + takeoffInitLevelValue1.ToString() + "-" + takeoffInitLevelValue2.ToString() + " / " + takeoffLevelValue1.ToString() + "-" + takeoffLevelValue2.ToString();
		
	}
	
	public void StartDetection() {
		// Setup must run first, because it creates the source played here.
		if (!isDetectorAvailable) return;
		countDetectorTakeOff = 0;
		
		isDetectorOn = true;
		audioSauce.Play();
	}
	
	public void StopDetection() {
		if (!isDetectorOn) return;
		countDetectorTakeOff = 0;
		
		isDetectorOn = false;
		audioSauce.Stop();
	}
	
	void Update() {

		if (!isDetectorOn) return;
		if (!audioSauce) return;
		

		float minBuffer = 0.03f;
		int pos = Microphone.GetPosition(CurrentAudioInput);
		
		// MacBook 11" need this to keep audio playing
		if (pos / freq > minBuffer && !audioSauce.isPlaying)
		{
			// pos is in samples, so pos / 24000 is the seconds recorded. Once that exceeds 0.03 s,
			// playback restarts 720 samples (0.03 × 24000) behind the write head.
			audioSauce.timeSamples = (int) (pos - (minBuffer * freq));
			audioSauce.Play();
		}
		

        // Reads the channel 0 spectrum of the muted microphone playback, using a Hanning window.
        audioSauce.GetSpectrumData(spectrum, 0, FFTWindow.Hanning);
		
		float spectrumBulk = 0;
		for (int i = range1_1; i <= range1_2; i++) spectrumBulk += spectrum[i];
		// Inclusive count: 25 − 14 = 11 bins.
		int range = range1_2 - (range1_1 - 1);
		spectrumBulk /= range;
		
		// Leaky sum: each frame keeps 59/60 of the old value and adds the scaled average. A steady
		// average a settles at a × 10000 × 60, so a = 0.00001 adds 0.1 per frame and settles near
		// 6.
		freqValue1 = (freqValue1 * 59 / 60) + (spectrumBulk * multifly);
		if (GameData.USE_DETECTOR_DEBUG_MODE) {
			freqValue1Text.text = freqValue1.ToString();
		}
		
		spectrumBulk = 0;
		for (int i = range2_1; i <= range2_2; i++) spectrumBulk += spectrum[i];
		range = range2_2 - (range2_1 - 1);
		spectrumBulk /= range;
		
		freqValue2 = (freqValue2 * 59 / 60) + (spectrumBulk * multifly);
		if (GameData.USE_DETECTOR_DEBUG_MODE) {
			freqValue2Text.text = freqValue2.ToString();
		}
		
		if (currentDetectorStep == Detector_Step.STEP_INIT) {
			// Both bands must be below their limits. A failing frame subtracts one instead of
			// resetting, so the count tracks net quiet frames and never drops below 0.
			if (freqValue1 < takeoffInitLevelValue1 && freqValue2 < takeoffInitLevelValue2) {
				countDetectorInit ++;
				if (countDetectorInit >= (init_time_second * 30)) {
					ToggleToDetectingTakeoff();
				}
				
			} else {
				countDetectorInit --;
				if (countDetectorInit < 0) countDetectorInit = 0;
			}
			
		} else if (currentDetectorStep == Detector_Step.STEP_DETECTING_TAKEOFF) {
			
			// Both bands must reach their take-off levels; as in STEP_INIT, failing frames count
			// down rather than reset.
			if (freqValue1 >= takeoffLevelValue1 && freqValue2 >= takeoffLevelValue2) {
				countDetectorTakeOff ++;
				if (countDetectorTakeOff >= (detect_time_second * 30)) {
					// The step switches before the event fires, so the state is reset before
					// subscribers run and the event fires only once per detection.
					ToggleToDetectedTakeoff();
					
					OnTakeOffIsDetected();
				}
			} else {
				countDetectorTakeOff --;
				if (countDetectorTakeOff < 0) countDetectorTakeOff = 0;
			}
			

		} else if (currentDetectorStep == Detector_Step.STEP_DETECTED_TAKEOFF) {
		}

		if (GameData.USE_DETECTOR_DEBUG_MODE) {
			if (currentDetectorStep == Detector_Step.STEP_INIT) {
				// RoundToInt shows whole seconds of the 30-per-second count.
				countTimeText.text = "Count: " + Mathf.RoundToInt(countDetectorInit / 30f).ToString() + " / " + init_time_second.ToString();
			} else if (currentDetectorStep == Detector_Step.STEP_DETECTING_TAKEOFF) {
				countTimeText.text = "Count: " + Mathf.RoundToInt(countDetectorTakeOff / 30f).ToString() + " / " + detect_time_second.ToString();
			} else if (currentDetectorStep == Detector_Step.STEP_DETECTED_TAKEOFF) {
			}
		}
	}
	
	public void ToggleToDetectorInit() {
		countDetectorInit = 0;
		countDetectorTakeOff = 0;
		
		currentDetectorStep = Detector_Step.STEP_INIT;
		// statusText can be null here, because Setup calls this even when SetupUI never ran.
		if (GameData.USE_DETECTOR_DEBUG_MODE && statusText) {
			statusText.text = "Status: init...";
		}
	}
	
	private void ToggleToDetectingTakeoff() {
		countDetectorInit = 0;
		countDetectorTakeOff = 0;
		
		currentDetectorStep = Detector_Step.STEP_DETECTING_TAKEOFF;
		if (GameData.USE_DETECTOR_DEBUG_MODE) {
			// Reached only from Update with the detector available, so SetupUI has built
			// statusText whenever debug mode is on.
			statusText.text = "Status: detecting...";
		}
	}
	
	private void ToggleToDetectedTakeoff() {
		countDetectorInit = 0;
		countDetectorTakeOff = 0;
		
		currentDetectorStep = Detector_Step.STEP_DETECTED_TAKEOFF;
		if (GameData.USE_DETECTOR_DEBUG_MODE) {
			statusText.text = "Status: detected!";
		}
	}
}
