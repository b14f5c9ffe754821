/*
 * Drives the player ball. Each physics step turns device tilt, or arrow-key axes, into a force on
 * its rigidbody, adds a fixed downward pull, and plays a bounce sound after a drop. Other game
 * code steers the ball through public calls such as Restart, PauseForTransition,
 * JumpForInitialStart, EnterTakeOff and BackFromTakeOff. These move, scale and rotate it with
 * DOTween and set the isPausedForTranstion and _isDroppedDown flags that FixedUpdate reads.
 * Trigger overlaps with tagged items raise one of three static events and tint the ball's
 * material, which then eases back to its resting grey.
 */
using UnityEngine;

using DG.Tweening;

public class PlayerController : MonoBehaviour
{
	public delegate void PlayerAction ();
	public static event PlayerAction OnHittedScoreItem;
	public static event PlayerAction OnHittedBonusItem;
	public static event PlayerAction OnHittedEnemyItem;

	protected const float GRAVITY = -1.8f;												//	used for remote acceleration
	public AudioClip bounceAudioClip;
	private bool doKeyControl = true;													//	for debugging (keyboard control)
	private AudioSource bounceAudioSource;
	private bool isRemoteMode;
	private bool doCorrectAccel;														//	force correction (for jailbroken iPhone)
	private float pausePosY = 2.25f;
	private bool isPausedForTranstion;
	
	private float _initBallScale;
	private bool _isDroppedDown;
	
	//*** lifecycle
	void Start ()
	{
		// True on every platform except iPhone and Android builds.
		isRemoteMode = Application.platform == RuntimePlatform.IPhonePlayer 
						|| Application.platform == RuntimePlatform.Android ? false : true;
		
		// Only the x scale is kept, and Restart scales all three axes back to it, so the ball is
		// treated as uniformly scaled.
		_initBallScale = this.transform.localScale.x;

		if (isRemoteMode) {
			doCorrectAccel = false;
		}
		
		//*** for debugging (keyboard control)
		if (doKeyControl) {
			doCorrectAccel = false;
			// Overwrites the shared LevelManager.speed that scales every force applied in
			// FixedUpdate.
			LevelManager.speed = 750;
		}
		
		// The source is created at runtime, so only bounceAudioClip has to be assigned in the
		// inspector; FixedUpdate plays it on landing.
		bounceAudioSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		bounceAudioSource.clip = bounceAudioClip;
		bounceAudioSource.minDistance = 20; 
	}
	
	/// <summary>
	/// Sine ease mapping t in 0..d onto b..b+c. FixedUpdate passes b=0, c=1.5 and d=1, so a tilt of
	/// 0.5 gives 1.5*sin(pi/4) ≈ 1.06 and a full tilt of 1 gives 1.5. Negative tilt mirrors to a
	/// negative output.
	/// </summary>
	float GetEasedAcceleration(float t, float b, float c, float d) 
	{
		return c * Mathf.Sin(t/d * (Mathf.PI/2)) + b;
	}
	
	void FixedUpdate ()
	{
		// During take-off the DOTween animations own the transform, so physics input is skipped
		// entirely.
		if (GameData.isTakeOffMoment) 
			return;
		
		if (!GameData.isGameOn || isPausedForTranstion) {
			// Sleeping on every step keeps the rigidbody still while the game is off or a
			// transition tween is moving it.
			rigidbody.Sleep();
			return;
		}
			
		Vector3 acceleration = Vector3.zero;
		if (rigidbody.position.y < 1) { 				//	ignore when rolling over a bunp
			acceleration.x = GetEasedAcceleration(Input.acceleration.x, 0, 1.5f, 1);
			// Device y tilt drives world z, so tilting forward and back moves the ball along the
			// board's depth.
			acceleration.z = GetEasedAcceleration(Input.acceleration.y, 0, 1.5f, 1);
			
			//*** jailbreak forced correction (temporary)
			if (doCorrectAccel) {
				acceleration.z += 0.0098f;
			}
		}
		
		// Normalize acceleration
		if (acceleration.sqrMagnitude > 1f) {
			// Caps horizontal tilt at length 1: x=1.5, z=0 has sqrMagnitude 2.25 and becomes
			// (1,0,0). This happens before y is set, so gravity is never shrunk.
			acceleration.Normalize();
		}

		//*** move gravity upward because of the unknown downward force in real remote
		acceleration.y = GRAVITY;
		
		//*** apply force
		rigidbody.AddForce(acceleration * LevelManager.speed * Time.deltaTime);
		
		//*** wall bounce sound
		if (_isDroppedDown) {
			// Plays once per drop. The flag set by Restart, PauseForTransition or the end of
			// take-off is cleared the first time the ball falls below 0.8.
			if (rigidbody.position.y < 0.8f) {
				_isDroppedDown = false;
				bounceAudioSource.Play();
			}
		}
		
		//*** key control for debugging
		if (doKeyControl) {
            var moveHorizontal = Input.GetAxis ("Horizontal");
            var moveVertical = Input.GetAxis ("Vertical");
            // The arrow-key force is added on top of the tilt force, with no gravity component and
            // no normalization.
            acceleration = new Vector3(moveHorizontal, 0, moveVertical);
			rigidbody.AddForce(acceleration * LevelManager.speed * Time.deltaTime);
		}
		
		//*** exit
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Unity reports the Android back button as Escape, so the back press is handed to the
			// Android activity on its UI thread.
			runOnAndroidUiThread(new System.Action(this.sendOnBackPressed));
		}
    }
	
	void runOnAndroidUiThread(System.Action target)
	{
		Debug.Log("Sending BACK press to Android Activity");
		
		// Looks up the current activity through UnityPlayer and queues target via runOnUiThread;
		// the using blocks release the Java references afterwards.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(target));
        }
	}
	
	void sendOnBackPressed()	//	usiing last a moment for action to take effect
	{
		Debug.Log("Sending final BACK press to Android Activity");
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // Runs on the Android UI thread when posted by runOnAndroidUiThread, letting the
            // activity handle back as it normally would.
            activity.Call("onBackPressed");
        }
	}
	
	void OnTriggerStay(Collider other)
	{
		if (GameData.isTakeOffMoment)
			return;
		
		//*** score item
		if (other.gameObject.tag == "ScoreItem") {
			// OnTriggerStay repeats every physics step while the colliders overlap, so the
			// isHitted check is what keeps one item from raising its event again on later steps.
			BonusItemHandler itemHander = other.gameObject.GetComponent<BonusItemHandler>();
			if (!itemHander.isHitted) {
				OnHittedScoreItem();
				Sleep ();
			}
		}
		
		//*** bonus item
		else if (other.gameObject.tag == "BonusItem") {
			BonusItemHandler itemHander = other.gameObject.GetComponent<BonusItemHandler>();
			if (!itemHander.isHitted) {
				OnHittedBonusItem();
				// Bonus hits brighten the ball, while enemy hits below dim it.
				SetGlowMaterial ();
				Sleep ();
			}
		}
		
		//*** enemy item
		else if (other.gameObject.tag == "EnemyItem") {
			BonusItemHandler itemHander = other.gameObject.GetComponent<BonusItemHandler>();
			if (!itemHander.isHitted) {
				OnHittedEnemyItem();
				SetDimaterial();
				Sleep ();
			}
		}
    }
	
	
	public void PauseForTransition() {
		isPausedForTranstion = true;
		Sleep ();
        
		// Lifts the ball to y = 2.25 × 1.65 = 3.7125 over 1.5 s; the pause flag stops FixedUpdate
		// from pushing against the tween.
		transform.DOMove(new Vector3(0, pausePosY * 1.65f, 0), 1.5f, false);


		// Arms the bounce sound for when the ball later falls back.
		_isDroppedDown = true;
	}
	
	public void Sleep() {
		rigidbody.Sleep();
	}
	
	public void Hide() {
		renderer.enabled = false;
	}
	
	public void JumpForInitialStart(float inScale) {	//	if drop from top, make a bunch effect
		rigidbody.Sleep();
		
		// Clearing the pause flag lets FixedUpdate apply forces again right away, while the scale
		// pop runs alongside.
		isPausedForTranstion = false;
		transform.DOScale(new Vector3(inScale, inScale, inScale), 0.15f).SetEase(Ease.OutExpo);
	}
	
	
	//*** restart
	public void Restart() {
		//*** center position
		transform.position = new Vector3(0, pausePosY, 0);
		
		rigidbody.Sleep();
		renderer.enabled = true;
		isPausedForTranstion = false;
		
		// Restores the scale captured in Start, undoing any scale set by JumpForInitialStart.
		transform.DOScale(new Vector3(_initBallScale, _initBallScale, _initBallScale), 0.05f).SetEase(Ease.OutExpo);
		
		_isDroppedDown = true;
	}
	
	public void SetActivate(bool inActive) {
		gameObject.SetActive(inActive);
	}
	
	public void SetGravitiy(bool inGravityOn) {
		rigidbody.useGravity = inGravityOn;
	}
	
	
	//*** tweening
	Tween takeOffTweeen;
	public void EnterTakeOff(float inTime, float inDelay) {
		Sleep ();
		SetGravitiy(false);
		
		// Level 1 ends at 120.75 + 24.4091 − 23.8846 = 121.2745, and any other level ends at
		// 120.7245.
		float initYPosition = (GameData.current_game_level == GAME_LEVEL.LEVEL_1) ? 120.75f : 120.2f;	// make it sit at the desination level
		initYPosition += 24.4091f;
		initYPosition -= 23.8846f;			//	manual gap (2015-07-22)
		
		float rotateAmount = 20f;
		
		Vector3 position = new Vector3(0, initYPosition, 0); 
		// Each axis gets an independent random angle in −20..20 degrees.
		Vector3 rotation = new Vector3(Random.Range(-1f * rotateAmount, rotateAmount), Random.Range(-1f * rotateAmount, rotateAmount), Random.Range(-1f * rotateAmount, rotateAmount)); 
		transform.DOMove(position, inTime, false).SetEase(Ease.OutQuart).SetDelay(inDelay);
		// Only the rotation tween's completion starts the hover loop; both tweens share inDelay
		// and inTime, so they finish together.
		transform.DORotate(rotation, inTime, false).SetDelay(inDelay).OnComplete(startNoGravityEffect);
	}
	
	private void startNoGravityEffect() {
		Vector3 currentPosition = transform.position;
		Vector3 sunkPosition = new Vector3(currentPosition.x, currentPosition.y + 0.25f, currentPosition.z);
		// Loops forever (-1), rising 0.25 over 2 s and then returning; only a DOKill on the
		// transform ends it.
		transform.DOMove(sunkPosition, 2f, false).SetLoops(-1, LoopType.Yoyo);
	}
	
	public void BackFromTakeOff(float inTime) {
		transform.DOMove(new Vector3(0, pausePosY, 0), inTime, false).SetEase(Ease.OutQuart).OnComplete(EndofBackToGameFromTakeOff);
	}

	void EndofBackToGameFromTakeOff() {
		// Kills every tween on the transform, including the endless hover loop from
		// startNoGravityEffect, before physics takes over again.
		transform.DOKill();
		
		SetGravitiy(true);
		_isDroppedDown = true;
	}
	
	//*** material
	public void SetGlowMaterial() {
        // renderer.materials returns per-renderer instances, whose names carry the " (Instance)"
        // suffix matched below, so tinting them leaves the shared material asset unchanged.
        Material[] materials = renderer.materials;
        foreach (Material mat in materials) {
			if (mat.name == "Material_player (Instance)") {
				// Fades to light grey in 0.35 s, then backToNormalMaterial fades it back, so a hit
				// flashes for about 0.7 s.
				mat.DOColor(new Color(0.8f,0.8f,0.8f), 0.35f).SetEase(Ease.InBack).OnComplete(backToNormalMaterial);
            }
        }
    }

    public void SetDimaterial() {
        Material[] materials = renderer.materials;
        foreach (Material mat in materials) {
			if (mat.name == "Material_player (Instance)") {
				mat.DOColor(new Color(0.15f,0.15f,0.15f), 0.35f).SetEase(Ease.InBack).OnComplete(backToNormalMaterial);
            }
        }
    }
	
	public void backToNormalMaterial() {
        Material[] materials = renderer.materials;
        foreach (Material mat in materials) {
			if (mat.name == "Material_player (Instance)") {
				// Uses the same name filter as the two tint methods; the elastic ease gives a
				// short wobble on the way back.
				mat.DOColor(new Color(0.5411765f,0.5411765f,0.5411765f), 0.35f).SetEase(Ease.InOutElastic);
            }
        }
    }


}
