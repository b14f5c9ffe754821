using UnityEngine;
using System.Runtime.InteropServices;
using DG.Tweening;

public class PlaySceneController : MonoBehaviour {
	
	public TakeOffDetector takeOffDetector;

	private LevelManager mLevelManager;
	private bool doTransition = false;
	
	private float trgTimeScale = 1f;
	private bool isHoldingTakeOff = false;
	private bool isSlowMotionOn = false;
	
	// manager
	public PlayerController player;
	public TimeOverController timeOverController;
	public CameraController camera;
	public TileManager tileManager;
	public SoundManager soundManager;
	
	// prefabs
	public GameObject tilePrefab;
	public GameObject wallPrefab;
	public GameObject basicScoreItemPrefab;
	public GameObject BonusItemPrefab;
	public GameObject enemyItemPrefab;
	
	// sky
	public GameObject takeOffSky;
	public GameObject takeOffSkyTop;
	public GameObject takeOffSkyLineA;
	public GameObject takeOffSkyLineB;
	
	public GameObject ground;
	
	// lights
	public Light pointLiightForTile;
	public Light pointLiightForTakeOff_1;
	public Light pointLiightForTakeOff_2;
	
	// walls
	private GameObject wallLeft;
	private GameObject wallRight;
	private GameObject wallTop;
	private GameObject wallBottom;
	
	// items
	private GameObject scoreItem;
	private GameObject bonusItem;
	private GameObject enemyItem;
	
	// ui
	public GUITexture topLightTexture;
	public GUIText text_score;
	public GUIText text_leftTime;
	public GUIText text_highScore;
	public GUIText timeAddedMsg;
	
	
	//Unity AV for iOS
	
	#if UNITY_IPHONE
		[DllImport ("__Internal")]
		public static extern void CalledFromUnityAppForTimerOver (string myScore);
		[DllImport ("__Internal")]
		public static extern void CalledFromUnityAppForUpdateScore (string myScore);
		[DllImport ("__Internal")]
		public static extern void CalledFromUnityAppForUpdateTime (string myTime);
	
		[DllImport ("__Internal")]
		public static extern void CalledFromUnityAppForStartingTakeOff ();
		[DllImport ("__Internal")]
		public static extern void CalledFromUnityAppForDisplayTakeOffPage ();
		[DllImport ("__Internal")]
		public static extern void CalledFromUnityAppForHandleEndOfBackFromTakeOff ();
	
		[DllImport ("__Internal")]
		public static extern void CalledFromUnityAppForAlertGameIsReadyForFirstTime ();
	
		[DllImport ("__Internal")]
		public static extern void CalledFromUnityAppForDisplayingAddedScoreMessage (string myPos);
		[DllImport ("__Internal")]
		public static extern void CalledFromUnityAppForDisplayingAddedTimeMessage (string myPos);
		[DllImport ("__Internal")]
		public static extern void CalledFromUnityAppForDisplayingRemovedTimeMessage (string myPos);
	#endif
	
	
	

	// Use this for initialization
	void Start () {
		
		GameData.setup();
		
		// player
		player.Hide();
		
		// level
		mLevelManager = new LevelManager();
		mLevelManager.Setup();
		
		takeOffDetector.Setup();
		
		// sky
		takeOffSky.SetActive(false);
		takeOffSkyTop.SetActive(false);
		takeOffSkyLineA.SetActive(false);
		takeOffSkyLineB.SetActive(false);
		
		if (GameData.isRemoteMode){
			text_score.enabled = false;
			text_leftTime.enabled = false;
			text_highScore.enabled = false;
			timeAddedMsg.enabled = false;
		}else{
			Destroy(text_score);
			Destroy(text_leftTime);
			Destroy(text_highScore);
			Destroy(timeAddedMsg);
		}
		
		
		camera.Setup();
	
		
		if (GameData.isRemoteMode){
			StartGame();
		}
	}
	
	
	private void OnTakeOffIsDetected(){
		if (!GameData.isTakeOffMoment){
			EnterTakeOff();
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		
		if (GameData.DEBUG_ALLOW_DOUBLE_TAP_FOR_TAKE_OFF){
			for (var i = 0 ; i < Input.touchCount ; i ++ ){						
				Touch t = Input.GetTouch(i);
				if (t.phase == TouchPhase.Began)
				{
					if (t.tapCount == 2)
					{
						if (!GameData.isTakeOffMoment){
							EnterTakeOff();
						}
					}
				}
			}
		}

		if (!GameData.isGameOn) { return; }
		
		if(Time.timeScale != trgTimeScale && isSlowMotionOn){
			float speedMultiplier = (trgTimeScale - Time.timeScale) * 0.06f;
			
			if (Mathf.Abs(speedMultiplier) < 0.05f) {
				Time.timeScale = trgTimeScale;
				DOTween.timeScale = trgTimeScale;
				isSlowMotionOn = false;
			}else{
				float newTimeScale = Time.timeScale + speedMultiplier;
				Time.timeScale = newTimeScale;
				DOTween.timeScale = newTimeScale;
			}
		}
		
		
		mLevelManager.Update();
		
	}
	
	void FixedUpdate(){
		if (!GameData.isGameOn) { return; }
		
		float currentPlayerY = player.transform.position.y;
		
		if (currentPlayerY >= 0 && currentPlayerY < 1){
			// do nothing
		}else if ( currentPlayerY < 0.55f ){
			player.Restart();
		}
	}
	
	
	
	void OnEnable(){
		LevelManager.OnLeftTimeChanged += UpdateLeftTime;
		LevelManager.OnTimeOver += OnFailedGame;
		LevelManager.OnTimeAdded += DisplayTimeAddedMsg;
		LevelManager.OnTimeRemoved += DisplayTimeRemovedMsg;
		LevelManager.OnScoreAdded += DisplayScoreAddedMsg;
		
		LevelManager.OnPromptNextTile += PromptNextTileWithDelay;
		
		LevelManager.OnNavigateToLevel2 += NavigateToLevel2;
		
		LevelManager.OnAddExtraBonusItem += AddExtraBonusItem;
		LevelManager.OnAddEnemyItem += AddEnemyItem;
		
		LevelManager.OnAddBlockingWall += HandleOnAddBlockingWall;
		
		TileManager.OnPromptedTile += AddScoreItem;
		
		PlayerController.OnHittedScoreItem += onHittedScoreItemHandler;
		PlayerController.OnHittedBonusItem += OnHittedBonusItemHandler;
		PlayerController.OnHittedEnemyItem += OnHittedEnemyItemHandler;
		
		TimeOverController.OnTryAgain += RestartGame;
		
		TakeOffDetector.OnTakeOffIsDetected += OnTakeOffIsDetected;
	}
	
	void OnDisable(){
		LevelManager.OnLeftTimeChanged -= UpdateLeftTime;
		LevelManager.OnTimeOver -= OnFailedGame;
		LevelManager.OnTimeAdded -= DisplayTimeAddedMsg;
		LevelManager.OnTimeRemoved -= DisplayTimeRemovedMsg;
		LevelManager.OnScoreAdded -= DisplayScoreAddedMsg;
		
		LevelManager.OnPromptNextTile -= PromptNextTileWithDelay;
		
		LevelManager.OnNavigateToLevel2 -= NavigateToLevel2;
		
		LevelManager.OnAddExtraBonusItem -= AddExtraBonusItem;
		LevelManager.OnAddEnemyItem -= AddEnemyItem;
		
		LevelManager.OnAddBlockingWall -= HandleOnAddBlockingWall;
		
		TileManager.OnPromptedTile -= AddScoreItem;
		
		PlayerController.OnHittedScoreItem -= onHittedScoreItemHandler;
		PlayerController.OnHittedBonusItem -= OnHittedBonusItemHandler;
		PlayerController.OnHittedEnemyItem -= OnHittedEnemyItemHandler;
		
		TimeOverController.OnTryAgain -= RestartGame;
		
		TakeOffDetector.OnTakeOffIsDetected -= OnTakeOffIsDetected;
	}
	
	private void StartGame(){
		float initDelayTime = 0.5f;
		
		
		Invoke("BuildTiles", initDelayTime);
		Invoke("RestartGame", initDelayTime);
		
		if (GameData.isRemoteMode){
			text_score.enabled = true;
			text_leftTime.enabled = true;
		}
		
		
		takeOffDetector.StartDetection();
		
		
		

	}
	
	private void CalledFromUnityAppForAlertGameIsReadyForFirstTimeWithDelay(){
		if (! GameData.isRemoteMode){
			CallAndroid("AlertGameIsReadyForFirstTime");
		}
	}
	
	
	private void BackToLevel1(){
		
		soundManager.StopBGSound();
		
		tileManager.Clear();
		player.Hide();
	
		DestoryExtendedTiles();
		
		GameData.transitionType = TRANSTION_TYPE.FAILED_AND_RESTART;
		
		// transition back animation
		float delayTime = GameData.TILE_ANI_TIME_BACK + GameData.TILE_ANI_DELAY_TIME_BACK * 16 + 0.25f;
		camera.BackToLevel1( delayTime );
		
		doTransition = true;
		float timeForEndOfBackAni = delayTime + 0.5f;
		Invoke("OnTransitionIsDone", timeForEndOfBackAni);
	}
	
	private void NavigateToLevel2(){
		
		soundManager.StopBGSound();
		player.PauseForTransition();
		
		
		// maze up first
		ExtendTitles();
		
		GameData.transitionType = TRANSTION_TYPE.LEVEL_UP;
		
		float delayTime = GameData.TILE_ANI_TIME + GameData.TILE_ANI_DELAY_TIME * 16 + 0.5f;
		
		camera.NavigateToLevel2( delayTime );
		doTransition = true;
		
		float timeForEndOfBackAni = delayTime + 0.5f;
		Invoke("OnTransitionIsDone", timeForEndOfBackAni);
		
	}
	
	private void OnTransitionIsDone(){
		
		soundManager.PlayBGSound();
		
		doTransition = false;
		if (GameData.transitionType == TRANSTION_TYPE.LEVEL_UP) {
			mLevelManager.LevelUp();
			mLevelManager.ResumeGame();
			
			if (!isHoldingTakeOff){
				player.JumpForInitialStart(1.15f);
			}
		}else{
			
			GameData.current_game_level = GAME_LEVEL.LEVEL_1;
			GameData.isPizzleExtednd = false;
			player.Restart();
			mLevelManager.Restart();
		}
		
		UpdateCurrentScore();
		
		if (!isHoldingTakeOff){
			tileManager.PromptNextTileWithDelay(0.5f);
		}else{
			isHoldingTakeOff = false;
			EnterTakeOff();
		}
	}
	
	private void OnFailedGame(){
		PauseGame();
		
		tileManager.Clear();
		
		soundManager.PlayTimesOver();
		
		if (GameData.isRemoteMode){
			timeOverController.Display();
		}else{
			CallAndroid ("OnTimeOver", GameData.currentScore.ToString());
		}
		
		
		
	}
	
	private void CallAndroid (string methodName, string data)
	{
		
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject> ("currentActivity"))
			androidJavaObject.Call (methodName, new System.Object[1] {data});
		
	}
	
	private void CallAndroid (string methodName, float data)
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject> ("currentActivity"))
			androidJavaObject.Call (methodName, new System.Object[1] {data});
	}
	
	private void CallAndroid (string methodName)
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject> ("currentActivity"))
			androidJavaObject.Call (methodName);
	}
	
	private void CleanUpToReset(){
		
		
		DestroyScoreItemImmediately();
		DestroyBonusItemImmediately();
		DestroyEnemyItemImmediately();
		
		tileManager.Clear();
		if (GameData.isRemoteMode){
			HideTimeAddedMsg();
		}
	}
	
	private void RestartGame(){
		
		Time.timeScale = 1;
		
		soundManager.PlayTryAgainButton();
		soundManager.PlayBGSound();
		CleanUpToReset();
		player.Hide();
		
		if (GameData.isRemoteMode){
			text_highScore.text = GameData.highestScore.ToString();
			text_highScore.enabled = true;
		}
		
		if (GameData.current_game_level != GAME_LEVEL.LEVEL_1){
			BackToLevel1();
		}else{
			GameData.current_game_level = GAME_LEVEL.LEVEL_1;
			UpdateCurrentScore();
			
			
			if (GameData.isFirstTime){
				GameData.isFirstTime = false;
				
				float delayTime = GameData.TILE_ANI_TIME + GameData.TILE_ANI_DELAY_TIME * 8 + 0.5f;
				Invoke("PlayGameReally", delayTime);
				
				Invoke("CalledFromUnityAppForAlertGameIsReadyForFirstTimeWithDelay", delayTime);
			}else{
				Invoke("PlayGameReally", 1.25f);
			}
		}
	}
	

	private void EnterTakeOff(){
		
		if (doTransition){
			isHoldingTakeOff = true;
			return;
		}
		
		soundManager.playTakeOff();
		
		CleanUpToReset();
		
		GameData.isTakeOffMoment = true;
		
		tileManager.Clear();
		mLevelManager.PauseGame();
		
		float aniTime = 8;
		camera.EnterTakeOff(aniTime);
		
		float accDelay = 0;
		player.EnterTakeOff(aniTime - 0.08f, accDelay);
		tileManager.EnterTakeOff(aniTime - 0.065f, accDelay);
		
		TurnOffTopLight(1);
		
		takeOffSky.SetActive(true);
		takeOffSkyTop.SetActive(true);
		takeOffSkyLineA.SetActive(true);
		takeOffSkyLineB.SetActive(true);
		Color c = takeOffSkyLineA.renderer.material.color;
		c.a = 1;
		takeOffSkyLineA.renderer.material.color = c;
		takeOffSkyLineB.renderer.material.color = c;
		
		pointLiightForTile.DOIntensity(0, 1.5f).SetEase(Ease.Linear);
		float intensityForPointLight1 = GameData.current_game_level == GAME_LEVEL.LEVEL_1 ? 0.75f : 0.26f;
		pointLiightForTakeOff_1.DOIntensity(intensityForPointLight1, aniTime).SetEase(Ease.Linear);
		pointLiightForTakeOff_2.DOIntensity(0.5f, aniTime).SetEase(Ease.Linear);
		
		
		
		if (!GameData.isRemoteMode){
			CallAndroid ("StartingTakeOff");
		}
		
		Invoke("FadeOutSkyLine", aniTime + 0.1f);
		
		if (GameData.isRemoteMode){
			Invoke("BackToGameFromTakeOff", aniTime + 2);
		}else{
			Invoke("CalledFromUnityAppForDisplayTakeOffPageWithDelay", aniTime + accDelay + 0.35f);
		}
	}
	
	private void FadeInSkyLine(){
		takeOffSkyLineA.renderer.material.DOColor(Color.white, 1.0f);
		takeOffSkyLineB.renderer.material.DOColor(Color.white, 1.0f);
	}
	
	private void FadeOutSkyLine(){
		takeOffSkyLineA.renderer.material.DOColor(Color.black, 1.0f);
		takeOffSkyLineB.renderer.material.DOColor(Color.black, 1.0f);
	}
	
	private void CalledFromUnityAppForDisplayTakeOffPageWithDelay(){
		CallAndroid ("DisplayTakeOffPage");
	}
	
	private void BackToGameFromTakeOff(){
		FadeInSkyLine();
		
		soundManager.playBackFromTakeOff();
		
		float aniTime = 5.5f;
		player.BackFromTakeOff(aniTime);
		camera.BackToGameFromTakeOff(aniTime - 0.1f);
		tileManager.BackToGameFromTakeOff(aniTime - 0.1f);
		
		pointLiightForTakeOff_1.DOIntensity(0, aniTime).SetEase(Ease.InSine);
		pointLiightForTakeOff_2.DOIntensity(0, aniTime).SetEase(Ease.InSine);
		
		Invoke("OnEndOfTakeOff", aniTime);
		TurnOnTopLight(aniTime - 0.5f);
	}
	
	private void OnEndOfTakeOff(){
		takeOffSky.SetActive(false);
		takeOffSkyTop.SetActive(false);
		takeOffSkyLineA.SetActive(false);
		takeOffSkyLineB.SetActive(false);
		
		GameData.isTakeOffMoment = false;
		mLevelManager.ResumeGame();
		
		pointLiightForTile.DOIntensity(1.5f, 0).SetEase(Ease.OutSine);
		tileManager.PromptNextTileWithDelay(0.5f);
		
		soundManager.PlayBGSound();
		
		takeOffDetector.ToggleToDetectorInit();
		
		if (!GameData.isRemoteMode){
			CallAndroid("HandleEndOfBackFromTakeOff");
		}
		
	}
	
	
	private void PlayGameReally(){
		GameData.isGameStarted = true;
		
		player.Restart();
		mLevelManager.Restart();
		
		UpdateCurrentScore();
		
		tileManager.PromptNextTileWithDelay(1.5f);
		
		soundManager.PlayBGSound();
	}
	
	private void BuildTiles(){
		
		tileManager.BuildTilesForLevel1();
		ground.transform.localScale = new Vector3(0.3f, 0.0f, 0.3f);
		
		BuildWalls();
	}
	
	private void BuildWalls(){
		float wallLenth = 2.25f;
		Vector3 posL = new Vector3(-1 * wallLenth, 0, 0);
		wallLeft = Instantiate(wallPrefab, posL, Quaternion.identity) as GameObject;
		wallLeft.transform.localScale = new Vector3(1, 4, 4);
		
		Vector3 posR = new Vector3(wallLenth, 0, 0);
		wallRight = Instantiate(wallPrefab, posR, Quaternion.identity) as GameObject;
		wallRight.transform.localScale = new Vector3(1, 4, 4);
		
		Vector3 posT = new Vector3(0, 0, wallLenth);
		wallTop = Instantiate(wallPrefab, posT, Quaternion.identity) as GameObject;
		wallTop.transform.localScale = new Vector3(4, 4, 1);
		
		Vector3 posB = new Vector3(0, 0, -1 * wallLenth);
		wallBottom = Instantiate(wallPrefab, posB, Quaternion.identity) as GameObject;
		wallBottom.transform.localScale = new Vector3(4, 3, 1);
	}
	
	
	private void ExtendTitles(){
		soundManager.playGridUnfold();
		
		tileManager.ExtendTilesForLevel2();
		ground.transform.localScale = new Vector3(0.5f, 0.0f, 0.5f);
		
		
		float wallLenth = 3.25f;
		wallLeft.transform.position = new Vector3(-1 * wallLenth, 0, 0);
		wallLeft.transform.localScale = new Vector3(1, 4, 6);
		wallRight.transform.position = new Vector3(wallLenth, 0, 0);
		wallRight.transform.localScale = new Vector3(1, 4, 6);
		wallTop.transform.position = new Vector3(0, 0, wallLenth);
		wallTop.transform.localScale = new Vector3(6, 4, 1);
		wallBottom.transform.position = new Vector3(0, 0, -1 * wallLenth);
		wallBottom.transform.localScale = new Vector3(6, 3, 1);

	}
	
	private void DestoryExtendedTiles(){
		
		tileManager.DestoryExtendedTiles();
		
		float destoryTime = GameData.TILE_ANI_TIME + GameData.TILE_ANI_DELAY_TIME*16 + 0.25f;
		Invoke("DestoryExtendedTilesFinally", destoryTime);
	}
	
	private void DestoryExtendedTilesFinally(){
		
		tileManager.DestoryExtendedTilesFinally();
		
		ground.transform.localScale = new Vector3(0.3f, 0.0f, 0.3f);
		
		float wallLenth = 2.25f;
		wallLeft.transform.position = new Vector3(-1 * wallLenth, 0, 0);
		wallLeft.transform.localScale = new Vector3(1, 4, 4);
		wallRight.transform.position = new Vector3(wallLenth, 0, 0);
		wallRight.transform.localScale = new Vector3(1, 4, 4);
		wallTop.transform.position = new Vector3(0, 0, wallLenth);
		wallTop.transform.localScale = new Vector3(4, 4, 1);
		wallBottom.transform.position = new Vector3(0, 0, -1 * wallLenth);
		wallBottom.transform.localScale = new Vector3(4, 3, 1);
		
	}
	
	private void PromptNextTileWithDelay(){
		float delayTime = Random.Range(GameData.DELAY_TIME_FOR_NEXT_PROMPT_TILE_RANGE_1, GameData.DELAY_TIME_FOR_NEXT_PROMPT_TILE_RANGE_2);
		tileManager.PromptNextTileWithDelay(delayTime);
	}
	
	private void PromptNextTile(){
		tileManager.PromptNextTile();
	}
	
	private void AddScoreItem(){
		
		if (scoreItem){
			Debug.Log(">>> found score item");
			DestroyScoreItemImmediately();
		}
		
		
		
		Vector3 tilePos = tileManager.getTilePosition(GameData.currentActiveTileNum);
		scoreItem = Instantiate(basicScoreItemPrefab, tilePos, Quaternion.identity) as GameObject;
	}
	
	
	private void DestroyScoreItemImmediately(){
		if (!scoreItem) {
			return;
		}
		BonusItemHandler handler = scoreItem.GetComponent<BonusItemHandler>();
		if (handler){
			handler.DestroyImmediately();
		}
	}
	
	private void onHittedScoreItemHandler(){
		if (!scoreItem) {
			return;
		}
		BonusItemHandler handler = scoreItem.GetComponent<BonusItemHandler>();
		
		if (!handler.isHitted){
			handler.StartDestory();
			tileManager.OnHittedTileHandler();
			mLevelManager.AddScore();
			UpdateCurrentScore();
		}
	}
	
	private void OnHittedBonusItemHandler()
	{
		if (!bonusItem) {
			return;
		}
		BonusItemHandler handler = bonusItem.GetComponent<BonusItemHandler>();
		
		if (!handler.isHitted){
			tileManager.PlayOutroForBonusItem();
			GameData.isBonusItemOn = false;
			GameData.currentBonusItemNum = -1;
			handler.StartDestory();
			mLevelManager.HittedPointItem();
			UpdateCurrentScore();
		}
	}
	
	private void DestroyBonusItemImmediately(){
		if (!bonusItem) {
			return;
		}
		
		BonusItemHandler handler = bonusItem.GetComponent<BonusItemHandler>();
		
		if (handler){
			handler.DestroyImmediately();
			
			GameData.currentBonusItemNum = -1;
		}
	}
	
	private void OnHittedEnemyItemHandler()
	{
		BonusItemHandler handler = enemyItem.GetComponent<BonusItemHandler>();
		
		if (!handler.isHitted){
			tileManager.PlayOutroForEnemyItem();
			GameData.isEnemyItemOn = false;
			GameData.currentEnemyItemNum = -1;
			handler.StartDestory();
			mLevelManager.HittedEnemyItem();
		}
	}
	
	private void DestroyEnemyItemImmediately(){
		if (!enemyItem) {
			return;
		}
		
		BonusItemHandler handler = enemyItem.GetComponent<BonusItemHandler>();
		
		if (handler){
			handler.DestroyImmediately();
			
			GameData.currentEnemyItemNum = -1;
			
			GameData.isEnemyItemOn = false;
		}
	}
	
	private void AddExtraBonusItem()
	{
		if (doTransition) { return; }
		
		int bonusTileNum = GameData.getNextTileNum();
		TileHandler mTileHandler = tileManager.GetTileHandler(bonusTileNum);
		
		bool isBlocker = mTileHandler.isBlocker;
		if (bonusTileNum != GameData.currentActiveTileNum && bonusTileNum != GameData.currentEnemyItemNum && ! isBlocker )
		{
			if (bonusItem) {
				DestroyBonusItemImmediately();
			}
			
			GameData.currentBonusItemNum = bonusTileNum;
			Vector3 tilePos = tileManager.getTilePosition(bonusTileNum);
			bonusItem = Instantiate(BonusItemPrefab, tilePos, Quaternion.identity) as GameObject;
			
			GameData.isBonusItemOn = true;
		}else{
			AddExtraBonusItem();
		}
	}
	
	private void AddEnemyItem(){
		if (doTransition) { return; }
		
		int itemNum = GameData.getNextTileNum();
		TileHandler mTileHandler = tileManager.GetTileHandler(itemNum);
		
		bool isBlocker = mTileHandler.isBlocker;
		if (itemNum != GameData.currentActiveTileNum && itemNum != GameData.currentBonusItemNum && ! isBlocker )
		{
			if (enemyItem) {
				DestroyEnemyItemImmediately();
			}
			
			GameData.currentEnemyItemNum = itemNum;
			Vector3 tilePos = tileManager.getTilePosition(itemNum);
			enemyItem = Instantiate(enemyItemPrefab, tilePos, Quaternion.identity) as GameObject;
			
			GameData.isEnemyItemOn = true;
			
			tileManager.PromptEnemyTile();

		}else{
			AddEnemyItem();
		}
	}
	
	private void HandleOnAddBlockingWall(){
		soundManager.playWallExtrude();
		tileManager.AddBlockers();
	}
	
	private void TurnOnTopLight(float inDelay){
		DOTween.To (()=> topLightTexture.color, x=> topLightTexture.color = x, new Color(0.5f, 0.5f, 0.5f, 0.5f), 1.75f).SetEase(Ease.InSine).SetDelay(inDelay);
	}
	
	private void TurnOffTopLight(float inDelay){
		DOTween.To (()=> topLightTexture.color, x=> topLightTexture.color = x, new Color(0.5f, 0.5f, 0.5f, 0), 1.35f).SetEase(Ease.Linear).SetDelay(inDelay);
	}
	
	private void UpdateCurrentScore(){
		if (GameData.isRemoteMode){
			text_score.text = GameData.currentScore.ToString();
		}else{
			CallAndroid ("UpdateScore", GameData.currentScore.ToString());
		}
	}
	
	private void UpdateLeftTime(){
		if (GameData.isRemoteMode){
			text_leftTime.text = mLevelManager.restSeconds.ToString();
		}else{
			CallAndroid ("UpdateTime", mLevelManager.restSeconds.ToString());
		}
	}
	
	private void DisplayTimeAddedMsg(){
		Vector3 pos3D = Camera.main.WorldToScreenPoint(player.transform.position);
		
		if (GameData.isRemoteMode){
			timeAddedMsg.gameObject.transform.position = new Vector3( pos3D.x / Screen.width, pos3D.y / Screen.height, 0);
			timeAddedMsg.text = "+" + LevelManager.AMOUNT_FOR_ADDING_TIME.ToString() + " Time";
			timeAddedMsg.enabled = true;
			Invoke("HideTimeAddedMsg", 0.75f);
		}else{
			//transform the coordinate to Android version
			CallAndroid ("DisplayingAddedTimeMessage", pos3D.x.ToString() + "," + (Screen.height - pos3D.y).ToString() + "," + LevelManager.AMOUNT_FOR_ADDING_TIME.ToString());
		}
		
		soundManager.PlayTimesUp();
	}
	
	private void DisplayTimeRemovedMsg(){
		Vector3 pos3D = Camera.main.WorldToScreenPoint(player.transform.position);
		
		if (GameData.isRemoteMode){
			timeAddedMsg.gameObject.transform.position = new Vector3( pos3D.x / Screen.width, pos3D.y / Screen.height, 0);
			timeAddedMsg.text = "-" + LevelManager.AMOUNT_FOR_REMOVING_TIME.ToString() + " Time";
			timeAddedMsg.enabled = true;
			Invoke("HideTimeAddedMsg", 0.75f);
		}else{
			CallAndroid ("DisplayingRemovedTimeMessage", pos3D.x.ToString() + "," + (Screen.height - pos3D.y).ToString() + "," + LevelManager.AMOUNT_FOR_REMOVING_TIME.ToString());
		}
		
		soundManager.PlayTimesDown();
	}
	
	private void DisplayScoreAddedMsg(){
		Vector3 pos3D = Camera.main.WorldToScreenPoint(player.transform.position);
		
		if (GameData.isRemoteMode){
			timeAddedMsg.gameObject.transform.position = new Vector3( pos3D.x / Screen.width, pos3D.y / Screen.height, 0);
			timeAddedMsg.text = "+" + LevelManager.AMOUNT_FOR_ADDING_SCORE_BONUS.ToString() + " Score";
			timeAddedMsg.enabled = true;
			Invoke("HideTimeAddedMsg", 0.75f);
		}else{
			CallAndroid ("DisplayingAddedScoreMessage", pos3D.x.ToString() + "," + (Screen.height - pos3D.y).ToString() + "," + LevelManager.AMOUNT_FOR_ADDING_SCORE_BONUS.ToString());
		}
	}
	
	private void HideTimeAddedMsg(){
		if (GameData.isRemoteMode){
			timeAddedMsg.enabled = false;
		}
	}
	
	private void PauseGame(){
		mLevelManager.PauseGame();
		player.Sleep();
		Time.timeScale = 0;
		soundManager.StopBGSound();
	}
	
	private void ResumeGame(){
		mLevelManager.ResumeGame();
		Time.timeScale = 1;
		soundManager.PlayBGSound();
	}
	
	private void BackToNormalTimeScale(){
		trgTimeScale = 1;
		isSlowMotionOn = true;
	}
	
	private void playBGSound(){
	}
	
	private void stopBGSound(){
	}
	
	#region OBJ-C -> C# for IOS platform
	
	//command came from Objective-C:
	private void CalledToSendHighScore (string inHighScoreMsg)
	{
		GameData.highestScore = int.Parse(inHighScoreMsg);
	}
	
	private void CalledStartGameFromDevice(){
		StartGame();
	}
	
	private void CalledRestartGameFromDevice(){
		RestartGame();
	}
	
	private void CalledEnterTakeOffFromDevice(){
		if (!GameData.isGameStarted) { return; }
		if (!GameData.isGameOn) { return; }
		
		
		if (!GameData.isTakeOffMoment){
			EnterTakeOff();
		}
	}
	
	private void CallBackToGameFromTakeOffIntoUnityApp(){
		BackToGameFromTakeOff();
	}
	
	
	private void CallBackToPromptNewHighScore(){
		trgTimeScale = 0.1f;
		isSlowMotionOn = true;
		
		soundManager.PlayHighScore();
	}
	
	private void CallBackToNormalFromPromptNewHighScore(){
		BackToNormalTimeScale();

	}
	
	private void CalledPauseGameFromDevice(){
		PauseGame();
	}
	
	private void CalledResumeGameFromDevice(){
		ResumeGame();
	}
	
	private void CalledPlayButtonSoundFromDevice(){
		soundManager.PlayButton();
	}
	
	private void CalledPlayNewScreenSoundFromDevice(){
		soundManager.PlayNewScreen();
	}
	
	private void CalledPlayBackSoundFromDevice(){
		soundManager.PlayBack();
	}
	
	private void CalledStartMic(){
		takeOffDetector.StartMic();
	}
	
	private void CalledStopMic(){
		takeOffDetector.StopMic();
	}
	
	#endregion
}
