/*
 * Drives one game tile: it hides the tile, loads its animation frame sequences and sound clips in
 * Start, then plays a staggered build-in tween. SetActive begins an intro frame sequence and
 * StartOutro begins an outro with a sound, both advanced in Update, and a finished outro returns
 * the tile to idle through SetInactive. Other public methods run DOTween move, rotate and scale
 * tweens for destroy, take-off, hover, return and blocker effects. Several of these rely on the
 * position and Y scale recorded by StartBuildAni.
 */
using UnityEngine;

using DG.Tweening;

public class TileHandler : MonoBehaviour {

	public const string ACTIVE_TYPE_BASIC_SCORE = "ACTIVE_TYPE_BASIC_SCORE";
	public const string ACTIVE_TYPE_EXTRA_BONUS = "ACTIVE_TYPE_EXTRA_BONUS";
	public const string ACTIVE_TYPE_ENEMY = "ACTIVE_TYPE_ENEMY";

	private const string STATUS_IDLE = "STATUS_IDLE";
	private const string STATUS_INTRO = "STATUS_INTRO";	
	private const string STATUS_OUTRO = "STATUS_OUTRO";	

	private const int TOTAL_FRAME_FOR_ACTIVE = 25;
	private const int TOTAL_FRAME_FOR_DESTROY = 25;

	public AudioClip[] scoreAudioClip;
	private AudioSource[] scoreAudioSource;
	public AudioClip bonusAudioClip;
	private AudioSource bonusAudioSource;
	public AudioClip enemyAudioClip;
	private AudioSource enemyAudioSource;

	public bool isActive = false;
	public bool isBlocker = false;
	public string activeType;
	/// <summary>
	/// Holds one of the three STATUS_ values; Update reads it to choose which frame sequence to
	/// advance.
	/// </summary>
	private string currentStatus;

	public Texture InactiveTexture;
	public int index;

	private Vector3 _originalPos;
	private float _originalScalY;

	private Texture2D[] introTexturesForScore;
	private Texture2D[] introTexturesForEnemy;

	private Texture2D[] outroTexturesForScore;
	private Texture2D[] outroTexturesForBonus;
	private Texture2D[] outroTexturesForEnemy;

	private Material mainMaterial;

	/// <summary>
	/// Fractional frame position advanced by elapsed time times _fps, so playback speed does not
	/// depend on the render frame rate.
	/// </summary>
	private float frameCounter;
	/// <summary>
	/// Length of the sequence now playing, set when an intro or outro starts; valid frame indices
	/// run from 0 to totalFrame - 1.
	/// </summary>
	private int totalFrame;
	private float _fps = 25f;

	// Use this for initialization
	void Start () {

		currentStatus = STATUS_IDLE;
		// Keeps the material that later texture swaps are applied to.
		mainMaterial = renderer.material;

		introTexturesForScore = Resources.LoadAll<Texture2D>("Sequences/Intro");
		introTexturesForEnemy = Resources.LoadAll<Texture2D>("Sequences/Intro_Cross");

		outroTexturesForScore = Resources.LoadAll<Texture2D>("Sequences/Outro_Circle");
		outroTexturesForBonus = Resources.LoadAll<Texture2D>("Sequences/Outro_Arrow");
		outroTexturesForEnemy = Resources.LoadAll<Texture2D>("Sequences/Outro_Cross");
		
		frameCounter = 0f;
		mainMaterial.mainTexture = InactiveTexture;
		isActive = false;
		// The tile stays invisible until the build tween actually starts, so tiles still waiting
		// on their delay are not drawn.
		renderer.enabled = false;



		// One AudioSource per score clip, so a clip can be chosen at random at outro time and
		// played on its own source.
		scoreAudioSource = new AudioSource[this.scoreAudioClip.Length];
		for (var i =0 ; i < scoreAudioSource.Length ; i++)
		{
			scoreAudioSource[i]= gameObject.AddComponent<AudioSource>();

			scoreAudioSource[i].clip= this.scoreAudioClip[i];
			scoreAudioSource[i].minDistance = 20f;
		}


		bonusAudioSource= gameObject.AddComponent<AudioSource>();
		bonusAudioSource.clip= this.bonusAudioClip;
		bonusAudioSource.minDistance = 20f;

		enemyAudioSource= gameObject.AddComponent<AudioSource>();
		enemyAudioSource.clip= this.enemyAudioClip;
		enemyAudioSource.minDistance = 20f;

		StartBuildAni();

	}
	
	// Update is called once per frame
	void Update () {

		if (currentStatus == STATUS_INTRO)
		{
			if (frameCounter < totalFrame - 1)
			{
				// At _fps 25 and a 0.02 s frame, the counter grows by 0.5, so with 30 frames the
				// sequence reaches index 29 after about 1.16 s.
				frameCounter = frameCounter + Time.deltaTime * _fps;
				
				// Rounding can reach totalFrame, so the index is capped at the last valid frame.
				int frameNum = Mathf.Min(totalFrame - 1, Mathf.RoundToInt(frameCounter));
				mainMaterial.mainTexture = GetIntroTexture(frameNum);
			}
		} else if (currentStatus == STATUS_OUTRO)
		{
			if (frameCounter < totalFrame - 1)
			{
				frameCounter = frameCounter + Time.deltaTime * _fps;
			
				int frameNum = Mathf.Min(totalFrame - 1, Mathf.RoundToInt(frameCounter));
				mainMaterial.mainTexture = GetOutroTexture(frameNum);

				// Once the last frame has been shown, the tile goes back to idle, which hides the
				// outro end state behind InactiveTexture.
				if (frameCounter >= totalFrame - 1)
				{
					SetInactive();
				}
			}			
		}
	}

	public void SetActive(string inType)
	{
		// A tile that is active or still playing its outro cannot be started again; the call is
		// logged and ignored.
		if (isActive || currentStatus == STATUS_OUTRO)
		{
			Debug.Log("///////////////////// ERROR - you called active tile which is already active  ---- " + inType);
			return;
		}
		
		isActive = true;
		activeType = inType;
		currentStatus = STATUS_INTRO;
		frameCounter = 0f;
		// The frame count comes from activeType, so activeType must be set before this call.
		totalFrame = GetTotalFrameNumForIntro();
		gameObject.renderer.material.mainTexture = GetIntroTexture(0);
	}

	public void StartOutro( bool inPushManaually)
	{
		// With inPushManaually false, only a tile that is active and in its intro can start the
		// outro; passing true skips this check and forces the outro from any state.
		if (inPushManaually == false)
		{
			if (isActive == false || currentStatus != STATUS_INTRO)
			{
				return;
			} 	
		}

		isActive = false;
		currentStatus = STATUS_OUTRO;

		if (activeType == ACTIVE_TYPE_BASIC_SCORE)
		{
			// The integer overload excludes the upper bound, so audioNum falls in 0 to Length - 1
			// and indexes a source created in Start.
			int audioNum = UnityEngine.Random.Range(0, scoreAudioClip.Length);
			scoreAudioSource[audioNum].Play();
		}
		else if (activeType == ACTIVE_TYPE_EXTRA_BONUS)
		{
			bonusAudioSource.Play();
		}else if (activeType == ACTIVE_TYPE_ENEMY)
		{
			enemyAudioSource.Play();
		}			




		frameCounter = 0f;
		// The count is taken after the sound plays but from the same activeType, so the outro
		// sequence matches the sound type.
		totalFrame = GetTotalFrameNum();
		gameObject.renderer.material.mainTexture = GetOutroTexture(0);
	}
	
	public void SetInactive()
	{
		isActive = false;
		currentStatus = STATUS_IDLE;
		gameObject.renderer.material.mainTexture = InactiveTexture;
	}


	private Texture2D GetIntroTexture(int inNum)
	{
		Texture2D targetTex = null;
		
		if (activeType == ACTIVE_TYPE_BASIC_SCORE)
		{
			targetTex = introTexturesForScore[inNum];
		}else if (activeType == ACTIVE_TYPE_ENEMY)
		{
			targetTex = introTexturesForEnemy[inNum];
		}		
		
		return targetTex;
	}
	
	private Texture2D GetOutroTexture(int inNum)
	{
		Texture2D targetTex = null;
		
		if (activeType == ACTIVE_TYPE_BASIC_SCORE)
		{
			targetTex = outroTexturesForScore[inNum];
		}else if (activeType == ACTIVE_TYPE_EXTRA_BONUS)
		{
			targetTex = outroTexturesForBonus[inNum];
		}else if (activeType == ACTIVE_TYPE_ENEMY)
		{
			targetTex = outroTexturesForEnemy[inNum];
		}
		
		return targetTex;
	}
	
	private int GetTotalFrameNumForIntro()
	{
		int totalFrameNum = 0;
		if (activeType == ACTIVE_TYPE_BASIC_SCORE)
		{
			totalFrameNum = introTexturesForScore.Length;
		}else if (activeType == ACTIVE_TYPE_ENEMY)
		{
			totalFrameNum = introTexturesForEnemy.Length;
		}			
		
		return totalFrameNum;
	}
	
	private int GetTotalFrameNum()
	{
		int totalFrameNum = 0;
		
		if (activeType == ACTIVE_TYPE_BASIC_SCORE)
		{
			totalFrameNum = outroTexturesForScore.Length;
		}else if (activeType == ACTIVE_TYPE_EXTRA_BONUS)
		{
			totalFrameNum = outroTexturesForBonus.Length;
		}else if (activeType == ACTIVE_TYPE_ENEMY)
		{
			totalFrameNum = outroTexturesForEnemy.Length;
		}		
		
		return totalFrameNum;
		
	}

	/// <summary>
	/// Records the resting position and Y scale that backFromTake, startTakeOffAni and
	/// BackToNormalFromBlocker use later, so this must run before those methods.
	/// </summary>
	public void StartBuildAni()
	{
		_originalPos = transform.position;
		
		float OFF_TUNING = 6f;
		Vector3 _initalPos = new Vector3(_originalPos.x, _originalPos.y - OFF_TUNING, _originalPos.z);

		_originalScalY = transform.localScale.y;
		
		float _time = GameData.TILE_ANI_TIME;
		// The delay grows with index, so tiles build in one after another in index order.
		float _delayTime = GameData.TILE_ANI_DELAY_TIME * index;
			
		// The From tweens start at the offset values and end at the current transform, so the tile
		// rises 6 units into its resting place.
		transform.DOMoveFrom(_initalPos, _time, false).SetEase(Ease.InBack).SetDelay(_delayTime);
		// OnStart fires after the delay, which is when the renderer is switched back on.
		transform.DORotateFrom(new Vector3(90, 0, 130), _time, true).SetEase(Ease.OutBack).SetDelay(_delayTime)
			.OnStart(OnStartBuildAni).OnComplete(OnEndOfBuildAni);
		
		renderer.material.DOColorFrom(Utility.HexToColor("0e1a22"), _time).SetDelay(_delayTime);
		
	}

	private void OnStartBuildAni()
	{
		renderer.enabled = true;
	}

	private void OnEndOfBuildAni()
	{

	}

	public void StartDestroyAni()
	{
		Vector3 _currentPos = transform.position;
		
		float OFF_TUNING = 20f;
		Vector3 _targetPos = new Vector3(_currentPos.x, _currentPos.y + OFF_TUNING, _currentPos.z);
		
		float _time = GameData.TILE_ANI_TIME_BACK;
		float _delayTime = GameData.TILE_ANI_DELAY_TIME_BACK * index;
		
		// Moves the tile 20 units up from wherever it is now, with the same index-based stagger as
		// the build-in.
		transform.DOMove(_targetPos, _time, false).SetEase(Ease.OutSine).SetDelay(_delayTime);
		
		transform.DORotate(new Vector3(-90, 0, -180), _time, false).SetEase(Ease.OutBack).SetDelay(_delayTime);
		// The colour fade takes half the move time, so it finishes midway through the lift.
		renderer.material.DOColor(Utility.HexToColor("0e1a22"), _time * 0.5f).SetDelay(_delayTime);
	}

	public void startTakeOffAni(float inTime, float inDelay)
	{
		// With level 1 and a tile offset of 3.5 the height is 105.5 + 3.5 + 47 - 10.775402 -
		// 23.8846, about 121.34 units above the resting position.
		float OFF_TUNING = (GameData.current_game_level == GAME_LEVEL.LEVEL_1 ? 105.5f : 104.5f) + this.GetRandomeOffsetForTile();

		OFF_TUNING = OFF_TUNING + 47f;
		float offsetTO = 10.775402f;
		OFF_TUNING = OFF_TUNING - offsetTO;

		OFF_TUNING = OFF_TUNING - 23.8846f;
		
		
		float _ro = 45f;
		Vector3 _targetPos = new Vector3(_originalPos.x, _originalPos.y + OFF_TUNING, _originalPos.z);
		// The X tilt is always between -45 and -10 degrees, and Y and Z stay within plus or minus
		// 4.5 and 11.25 degrees.
		Vector3 _toRo = new Vector3(UnityEngine.Random.Range(-1f * _ro, -10f), UnityEngine.Random.Range(-0.1f * _ro, 0.1f * _ro), UnityEngine.Random.Range(-0.25f * _ro, 0.25f * _ro));
		
		float _time = inTime + UnityEngine.Random.Range(-0.1f, 0f);
		float _delayTime = inDelay + UnityEngine.Random.Range(0.1f, 0.135f);

		transform.DOMove(_targetPos, _time, false).SetEase(Ease.OutQuart).SetDelay(_delayTime);
		// The rotation ends 0.1 s before the move, and its completion starts the hover loop.
		transform.DORotate(_toRo, _time - 0.1f, false).SetDelay(_delayTime)
			.OnComplete(startNoGravityEffect);
	}

	private float GetRandomeOffsetForTile()
	{
		float re;
		
		// Picks a random height bonus by tile index; for example index 11 gets 3.5 to 3.85, while
		// an index outside every group, such as 20, gets 0.5 to 1.25.
		if (index >= 9 && index <= 13)
		{
			re = UnityEngine.Random.Range(3.5f, 3.85f);
		}else if (index == 14 || index == 0 || index == 1  || index == 2 || index == 15)
		{
			re = UnityEngine.Random.Range(2.8f, 3.2f);
		}else if (index == 16 || index == 3 ||  index == 4 || index == 5 || index == 17)
		{
			re = UnityEngine.Random.Range(2.2f, 2.85f);
		} else if (index == 18 || index == 6 || index == 7 || index == 8 || index == 19)
		{
			re = UnityEngine.Random.Range(1.5f, 2.05f);
		}else {
			re = UnityEngine.Random.Range(0.5f, 1.25f);
		}
		
		return re;
	}


	
	private void startNoGravityEffect()
	{
		// Stops any running transform tweens, including the still running take-off move, so the
		// hover loop does not fight another move.
		transform.DOKill();
		
		Vector3 _currentPos = transform.position;
		
		float OFF_TUNING = UnityEngine.Random.Range(0.05f, 0.175f);
		Vector3 _targetPos = new Vector3(_currentPos.x, _currentPos.y + OFF_TUNING, _currentPos.z);
		
		float _time = UnityEngine.Random.Range(1.5f, 2.25f);
		
		// Bobs between the current height and up to 0.175 units above it, endlessly, because -1
		// loops forever and Yoyo reverses each pass.
		transform.DOMove(_targetPos, _time, false).SetLoops(-1, LoopType.Yoyo);
	}

	public void backFromTake(float inTime)
	{
		// Kills the endless hover loop first; without this it would keep pulling the tile away
		// from its resting position.
		transform.DOKill();

		float _f1 = UnityEngine.Random.Range(1, 3);
		
		float _time = inTime + UnityEngine.Random.Range(-0.15f, 0.15f);
		float _delayTime = UnityEngine.Random.Range(0.01f, 0.05f);
		
		// Returns to the position recorded by StartBuildAni, not to where the tile was before
		// take-off.
		transform.DOMove(_originalPos, _time, false).SetEase(Ease.OutQuart).SetDelay(_delayTime);
		transform.DORotate(Vector3.zero, _time, true).SetEase(Ease.OutSine).SetDelay(_delayTime);
	}


	public void SetBlockingWall()
	{
		// Repeated calls are ignored while the tile is already a blocker, so the scale tween is
		// not restarted.
		if(isBlocker){
				return;
		}
		
		// Stops other transform tweens, such as the hover loop, before the tile stretches to Y
		// scale 2.
		transform.DOKill();
		isBlocker = true;

		float _time = 1.25f;

		transform.DOScaleY(2, _time).SetEase(Ease.OutSine);
	}
	
	public void BackToNormalFromBlocker()
	{
		if(isBlocker==false){
			return;
		}
		
		transform.DOKill();
		isBlocker = false;
		
		// Shrinks back to the Y scale recorded in StartBuildAni rather than to a fixed value.
		transform.DOScaleY(_originalScalY, 0.45f).SetEase(Ease.OutSine).OnComplete(EndofBackToNormalFromBlocker);
	}

	private void EndofBackToNormalFromBlocker()
	{
	}
}
