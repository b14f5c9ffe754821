/*
 * Runs the countdown timer and the scoring rules, and reports changes through static events.
 * Restart must run before Update, because it sets the timer, score and difficulty. Update is
 * called from outside each frame and only counts down while GameData.isGameOn is true. AddScore
 * decides when to add time, prompt the next tile, move to level 2, or spawn walls, bonus items and
 * enemies.
 */
using UnityEngine;

public class LevelManager
{
	private PlaySceneController mGameController;

	public static int COUNT_DOWN_SECONDS_START = 30;

	public static int COUNT_FOR_ADDING_TIME = 5;
	public static int AMOUNT_FOR_ADDING_TIME = 20;
	public static int AMOUNT_FOR_REMOVING_TIME = 4;

	public static int AMOUNT_FOR_ADDING_SCORE_BONUS = 30;
	public int MAX_TIME = 30;

	public int AMOUNT_FOR_ADDING_SCORE_BASIC = 10;
	public const int AMOUNT_FOR_NEXT_LEVEL = 15;

	public static int count_higher_level_for_blocker = 35;
	private int count_adding_bonus_item = 4;
	private int count_adding_blocker = 4;

	public static float percent_adding_bonus_item = 1;
	public static float percent_adding_enemy_item = 0.2f;

	public delegate void LevelAction ();

	public static event LevelAction OnLeftTimeChanged;
	public static event LevelAction OnTimeOver;
	public static event LevelAction OnTimeAdded;
	public static event LevelAction OnTimeRemoved;
	public static event LevelAction OnScoreAdded;
	public static event LevelAction OnPromptNextTile;
	public static event LevelAction OnAddExtraBonusItem;
	public static event LevelAction OnAddEnemyItem;
	public static event LevelAction OnAddBlockingWall;
	public static event LevelAction OnNavigateToLevel2;
	private float restSecondsFloat;
	public int restSeconds;
	public int restSeconds_record;
	public float phase;
	private float speed_basic = 1250f;
	private float speed_faster = 1687.5f;
	public static float speed;

	public void Setup ()
	{
		// Debug detection mode stretches the timer to 900 s so play does not end.
		if (GameData.USE_DETECTOR_DEBUG_MODE) {
			MAX_TIME = 900;
			COUNT_DOWN_SECONDS_START = 900;
			AMOUNT_FOR_ADDING_TIME = 900;
		}


	}

	public void Update ()
	{
		if (GameData.isGameOn) {

			restSecondsFloat -= Time.deltaTime;
			// Rounding up means 0.2 s left shows as 1, so time over fires only once the float
			// reaches 0 or below.
			restSeconds = Mathf.CeilToInt (restSecondsFloat);
			// With a 30 s start and 21 s left, phase is (30-21)/30 = 0.3.
			phase = (float)(COUNT_DOWN_SECONDS_START - restSeconds) / COUNT_DOWN_SECONDS_START;

			// This fires OnLeftTimeChanged once per whole-second change, not every frame.
			if (restSeconds_record != restSeconds) {
				
				restSeconds_record = restSeconds;
				OnLeftTimeChanged ();
			}

			if (restSeconds <= 0) {

				handleTimeOver ();

			}
		} else {

		}
	}

	void handleTimeOver ()
	{
		restSeconds = 0;
		phase = 1;
		GameData.isGameOn = false;
		OnTimeOver ();
	}

	public void PauseGame ()
	{
		GameData.isGameOn = false;
	}

	public void ResumeGame ()
	{
		GameData.isGameOn = true;
	}

	public void Restart ()
	{
		GameData.isGameOn = true;
		GameData.currentScore = 0;
		GameData.currentCount = 0;
		speed = speed_basic;
		restSecondsFloat = restSeconds = restSeconds_record = COUNT_DOWN_SECONDS_START;
		phase = 0;
		OnLeftTimeChanged ();

		GameData.SetGameLevel (1);
	}

	public void AddScore ()
	{
		GameData.currentScore += AMOUNT_FOR_ADDING_SCORE_BASIC;
		GameData.currentCount++;

		// Every 5th hit adds time, capped at MAX_TIME. For example, 20 s + 18 = 38 is cut to 30.
		if (GameData.currentCount % COUNT_FOR_ADDING_TIME == 0) {
			
			restSecondsFloat += AMOUNT_FOR_ADDING_TIME;
			if (restSecondsFloat > MAX_TIME)
				restSecondsFloat = MAX_TIME;
			
			OnTimeAdded ();
		}

		if (GameData.currentScore > GameData.highestScore) {
			GameData.highestScore = GameData.currentScore;
		} 


		//Handle making promting Tile Range
		if (GameData.currentCount != LevelManager.AMOUNT_FOR_NEXT_LEVEL) {
			OnPromptNextTile ();
			//如果level一的話開始升級
		} else if (GameData.current_game_level == GAME_LEVEL.LEVEL_1) {

			GameData.isGameOn = false;
			OnNavigateToLevel2 ();
		}

		//Handle adding blocking Wall
		if (GameData.current_game_level == GAME_LEVEL.LEVEL_2) {
			if (GameData.currentCount % count_adding_blocker == 0) {
				OnAddBlockingWall ();
			}
		}

		//Handle adding score bonus item and enemy item
		if (GameData.currentCount % count_adding_bonus_item == 0) {
			if (!GameData.isBonusItemOn && UnityEngine.Random.Range (0f, 1f) <= percent_adding_bonus_item) {
				OnAddExtraBonusItem ();
			}

			if (!GameData.isEnemyItemOn && GameData.current_game_level == GAME_LEVEL.LEVEL_2 && UnityEngine.Random.Range (0f, 1f) <= percent_adding_enemy_item) {
				Debug.Log ("----------------- CHK0 : OnAddEnemyItem");
				OnAddEnemyItem ();
			}
		}	

	}

	public void HittedPointItem ()
	{
		GameData.currentScore += AMOUNT_FOR_ADDING_SCORE_BONUS;
		OnScoreAdded ();

	}

	public void HittedEnemyItem ()
	{
		restSecondsFloat -= AMOUNT_FOR_REMOVING_TIME;
		// An enemy hit can end the game at once instead of waiting for Update.
		if (restSecondsFloat <= 0) {
			handleTimeOver ();
		} else {
			OnTimeRemoved ();
		}

	}

	public void LevelUp ()
	{
		GameData.current_game_level = GAME_LEVEL.LEVEL_2;
		GameData.isPizzleExtednd = true;
		// The level 2 speed is 1687.5 / 1250 = 1.35 times the basic speed.
		speed = speed_faster;
	}

}
