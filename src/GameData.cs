/*
 * Holds the game's shared static state, read and written by the other scripts. This covers debug
 * switches, tile animation timing, tile indices, score, status flags and screen or platform mode.
 * setup detects the platform and screen size. SetGameLevel writes per-level difficulty values into
 * LevelManager's static fields.
 */
using UnityEngine;

/*
 * Declares two enums, TRANSTION_TYPE and GAME_LEVEL, with two values each.
 */
public enum TRANSTION_TYPE { LEVEL_UP, FAILED_AND_RESTART }
public enum GAME_LEVEL 	{ LEVEL_1, LEVEL_2 }

public class GameData
{
	public static bool USE_DETECTOR_DEBUG_MODE = false;
	public static bool DEBUG_SKIP_START_SCENE = false;
	public static bool DEBUG_ALLOW_DOUBLE_TAP_FOR_TAKE_OFF = false;

	public static bool TURN_ON_DETECTION = true;
	public static bool PUSH_USE_DETECTOR_FOR_DESKTOP = true;

	public static float TILE_ANI_TIME = 1f;
	public static float TILE_ANI_DELAY_TIME = 0.035f;
	public static float TILE_ANI_TIME_BACK = 0.95f / 1f;
	public static float TILE_ANI_DELAY_TIME_BACK = 0.0335f / 1f;

	public static float DELAY_TIME_FOR_NEXT_PROMPT_TILE_RANGE_1 = 0.35f;
	public static float DELAY_TIME_FOR_NEXT_PROMPT_TILE_RANGE_2 = 0.95f;

	public static int totalTileNum = 9;

	/// <summary>
	/// These indices start at -1, outside the 0 to totalTileNum-1 range that getNextTileNum
	/// returns.
	/// </summary>
	public static int currentActiveTileNum = -1;
	public static int prevActiveTileNum = -1;
	public static int currentBonusItemNum = -1;
	public static int currentEnemyItemNum = -1;

	public static int currentHitTileNum = -1;

	public static bool isFirstTime = true;
	public static int currentGameLevel = 1;

	public static GAME_LEVEL current_game_level = GAME_LEVEL.LEVEL_1;

	public static TRANSTION_TYPE transitionType;

	public static float gui_scale;

	public static bool isRemoteMode = false;

	public static float tileW = 0;
	public static float tileH = 0;

	public static bool isGameStarted = false;

	public static bool isGameOn = false;
	public static int currentScore = 0;
	public static int currentCount = 0;
	public static bool isBonusItemOn = false;
	public static bool isEnemyItemOn = false;

	public static int highestScore = 0;

	public static bool isPizzleExtednd = false;

	public static bool isTakeOffMoment = false;

	public static bool is35inchScreen = false;

	public static void setup ()
	{

		current_game_level = GAME_LEVEL.LEVEL_1;

		// Only iPhone and Android count as mobile. Every other platform is remote mode, which
		// halves gui_scale, turns off is35inchScreen and sets DEBUG_SKIP_START_SCENE.
		if (Application.platform == RuntimePlatform.IPhonePlayer
		    || Application.platform == RuntimePlatform.Android) {
			isRemoteMode = false;
		} else {
			isRemoteMode = true;
		}

		gui_scale = isRemoteMode ? 0.5f : 1.0f;

		Debug.Log ("Screen.height: " + Screen.height);
		// A height of 960 px counts as 3.5-inch, while 1136 does not. CameraController uses this
		// flag to pick its heights.
		is35inchScreen = Screen.height <= 960 ? true : false;

		Debug.Log ("screen h: " + Screen.height);
	

		if (isRemoteMode) {
			is35inchScreen = false;

		}

		if (isRemoteMode) {

			DEBUG_SKIP_START_SCENE = true;
			
		}
		
		
		if (isRemoteMode) {
			Debug.Log ("YES IT'S REMOTE MODE");
		} else {
			Debug.Log ("IT'S MOBILE DEVICE MODE");
		}
	}

	public static int getNextTileNum ()
	{
		// The integer Range excludes its upper bound, so with 9 tiles this returns 0 to 8. The
		// modulo leaves that unchanged.
		return UnityEngine.Random.Range (0, totalTileNum) % totalTileNum;
	}

	/// <summary>
	/// Levels 1 to 6 have explicit values. Any other number, including 0, negative values or 7 and
	/// above, falls to the final branch. Across the branches, added time falls from 18 to 10 and
	/// removed time rises from 5 to 12.
	/// </summary>
	public static void SetGameLevel (int inLevel)
	{
		currentGameLevel = inLevel;
		if (currentGameLevel == 1) {
			LevelManager.AMOUNT_FOR_ADDING_TIME = 18;
			LevelManager.AMOUNT_FOR_REMOVING_TIME = 5;
			LevelManager.percent_adding_bonus_item = 0.85f;
			LevelManager.percent_adding_enemy_item = 0.30f;
		} else if (currentGameLevel == 2) {
			LevelManager.AMOUNT_FOR_ADDING_TIME = 16;
			LevelManager.AMOUNT_FOR_REMOVING_TIME = 6;
			LevelManager.percent_adding_bonus_item = 0.8f;
			LevelManager.percent_adding_enemy_item = 0.6f;
		} else if (currentGameLevel == 3) {
			LevelManager.AMOUNT_FOR_ADDING_TIME = 15;
			LevelManager.AMOUNT_FOR_REMOVING_TIME = 7;
			LevelManager.percent_adding_bonus_item = 0.75f;
			LevelManager.percent_adding_enemy_item = 0.5f;
		} else if (currentGameLevel == 4) {
			LevelManager.AMOUNT_FOR_ADDING_TIME = 14;
			LevelManager.AMOUNT_FOR_REMOVING_TIME = 8;
			LevelManager.percent_adding_bonus_item = 0.75f;
			LevelManager.percent_adding_enemy_item = 0.65f;
		} else if (currentGameLevel == 5) {
			LevelManager.AMOUNT_FOR_ADDING_TIME = 12;
			LevelManager.AMOUNT_FOR_REMOVING_TIME = 9;
			LevelManager.percent_adding_bonus_item = 0.75f;
			LevelManager.percent_adding_enemy_item = 0.75f;
		} else if (currentGameLevel == 6) {
			LevelManager.AMOUNT_FOR_ADDING_TIME = 11;
			LevelManager.AMOUNT_FOR_REMOVING_TIME = 10;
			LevelManager.percent_adding_bonus_item = 0.75f;
			LevelManager.percent_adding_enemy_item = 0.85f;
		}
        else
        {
			// This is the hardest setting: the penalty of 12 s is larger than the 10 s reward, and
			// the enemy chance is 1, so it always passes the roll.
			LevelManager.AMOUNT_FOR_ADDING_TIME =10;
			LevelManager.AMOUNT_FOR_REMOVING_TIME = 12;
			LevelManager.percent_adding_bonus_item = 0.75f;
			LevelManager.percent_adding_enemy_item = 1f;	
        }
	}
}
