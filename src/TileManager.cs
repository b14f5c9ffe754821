/*
 * Builds and drives the tile board. It spawns a 3x3 grid of tile prefabs, can grow it to 5x5 and
 * shrink it back, and passes whole-board animations to each tile's TileHandler. Shared state lives
 * in static GameData fields, which this class both reads and writes. totalTileNum bounds every
 * loop over the tiles array, and the current active, bonus and enemy tile numbers decide which
 * tile may be prompted. AddBlockers picks a random wall pattern from a tier chosen by
 * GameData.currentCount, and it also sets the game level.
 */
using System;
using UnityEngine;
using System.Collections;

public class TileManager : MonoBehaviour {
	public GameObject tilePrefab;
	/// <summary>
	/// Holds each tile at its index: slots 0–8 are the inner 3x3 and 9–24 the outer ring. Start
	/// allocates the 25 slots, so the build methods rely on Start having run first.
	/// </summary>
	private GameObject[] tiles ; // all tile gameObject
	private GameObject[] blockers;

	// Delegatation
	// To prompt the target object every 1 second.
	public delegate void TileManagerAction();
	/// <summary>
	/// Only PromptNextTile raises this, right after a new tile has been set active.
	/// </summary>
	public static event TileManagerAction OnPromptedTile;

	void Start() {
		tiles = new GameObject[25];
	}

	void Update () {
	}

	// place default tiles 3x3 => 9 tiles
	public void BuildTilesForLevel1() {
		// Resets the count that bounds every loop over tiles, so later calls touch only these
		// nine.
		GameData.totalTileNum = 9;
		float depthSize = 0.01f;
		int tileNum = 0;
		for (int i = 0; i < 3; i++) { // horizontal
			for (int j = 0; j < 3; j++) { // vertical
				// Index is i*3+j. Row i sets z = 1-i and column j sets x = j-1, so tile 0 sits at
				// (-1, 1), tile 4 at the origin and tile 8 at (1, -1).
				float tileW = (-1+j)*1f;
				float tileH = (+1-i)*1f;

				// Every tile sits half of depthSize below zero, at y = -0.005.
				Vector3 pos = new Vector3(tileW, -0.5f*depthSize, tileH);
				GameObject newTile = Instantiate(tilePrefab, pos, Quaternion.identity) as GameObject;
				TileHandler th = newTile.GetComponent<TileHandler>();
				th.index = tileNum;
				tiles[tileNum] = newTile;
                tileNum++;

                // Only the first tile is measured; its renderer bounds give the tile width and
                // depth that are stored in GameData.
                if(tileNum==1) {
                    GameData.tileW = newTile.renderer.bounds.size.x;
                    GameData.tileH = newTile.renderer.bounds.size.z;
                }
			}
		}
	}

	// After current 9 tiles add 16 extra tiles to bring 5x5 pattern = 25 totals
	public void ExtendTilesForLevel2() {
		GameData.isPizzleExtednd = true;

		GameData.totalTileNum = 25;
		float depthSize = 0.01f;
		int tileNum = 9; // starting from 9 since there are already 9

		/// add top
		for(int i = 0; i<5; i++) {
			// The top row at z = 2 runs x from -2 to 2 and takes indexes 9–13.
			float tileW = (-2+i)*1f;
			float tileH = 2f;

			Vector3 pos = new Vector3(tileW, -0.5f*depthSize, tileH);
			GameObject newTile = Instantiate(tilePrefab, pos, Quaternion.identity) as GameObject;
			TileHandler th = newTile.GetComponent<TileHandler>();
			th.index = tileNum;
			tiles[tileNum] = newTile;
			tileNum++;
		}
		// add left middle and right middle
		float mTileW = -2f;
		float mTileH = 1f;

		// The six side tiles alternate left (x = -2) and right (x = 2) going down: 14 (-2,1), 15
		// (2,1), 16 (-2,0), 17 (2,0), 18 (-2,-1), 19 (2,-1).
		Vector3 pos04 = new Vector3(mTileW, -0.5f*depthSize, mTileH);
		GameObject newTile04 = Instantiate(tilePrefab, pos04, Quaternion.identity) as GameObject;
		TileHandler th04 = newTile04.GetComponent<TileHandler>();
		th04.index = tileNum;
		tiles[tileNum] = newTile04;
		tileNum++;

		mTileW = 2f;
		mTileH = 1f;
		
		Vector3 pos05 = new Vector3(mTileW, -0.5f*depthSize, mTileH);
		GameObject newTile05 = Instantiate(tilePrefab, pos05, Quaternion.identity) as GameObject;
		TileHandler th05 = newTile05.GetComponent<TileHandler>();
		th05.index = tileNum;
		tiles[tileNum] = newTile05;
		tileNum++;

		mTileW = -2f;
		mTileH = 0f;
		
		Vector3 pos06 = new Vector3(mTileW, -0.5f*depthSize, mTileH);
		GameObject newTile06 = Instantiate(tilePrefab, pos06, Quaternion.identity) as GameObject;
		TileHandler th06 = newTile06.GetComponent<TileHandler>();
		th06.index = tileNum;
		tiles[tileNum] = newTile06;
		tileNum++;
		
		mTileW = 2f;
		mTileH = 0f;
		
		Vector3 pos07 = new Vector3(mTileW, -0.5f*depthSize, mTileH);
		GameObject newTile07 = Instantiate(tilePrefab, pos07, Quaternion.identity) as GameObject;
		TileHandler th07 = newTile07.GetComponent<TileHandler>();
		th07.index = tileNum;
		tiles[tileNum] = newTile07;
		tileNum++;

		mTileW = -2f;
		mTileH = -1f;
		
		Vector3 pos08 = new Vector3(mTileW, -0.5f*depthSize, mTileH);
		GameObject newTile08 = Instantiate(tilePrefab, pos08, Quaternion.identity) as GameObject;
		TileHandler th08 = newTile08.GetComponent<TileHandler>();
		th08.index = tileNum;
		tiles[tileNum] = newTile08;
		tileNum++;
		
		mTileW = 2f;
		mTileH = -1f;
		
		Vector3 pos09 = new Vector3(mTileW, -0.5f*depthSize, mTileH);
		GameObject newTile09 = Instantiate(tilePrefab, pos09, Quaternion.identity) as GameObject;
		TileHandler th09 = newTile09.GetComponent<TileHandler>();
		th09.index = tileNum;
		tiles[tileNum] = newTile09;
		tileNum++;

		//// add bottom
		for(int i = 0; i<5; i++) {
			// The bottom row at z = -2 runs x from -2 to 2 and takes indexes 20–24, which leaves
			// tileNum at 25.
			float tileW = (-2+i)*1f;
			float tileH = -2f;
			
			Vector3 pos = new Vector3(tileW, -0.5f*depthSize, tileH);
			GameObject newTile = Instantiate(tilePrefab, pos, Quaternion.identity) as GameObject;
			TileHandler th = newTile.GetComponent<TileHandler>();
			th.index = tileNum;
			tiles[tileNum] = newTile;
			tileNum++;
		}
	}

	/// <summary>
	/// First half of shrinking back to 3x3. It only starts each outer tile's destroy animation and
	/// leaves totalTileNum at 25. DestoryExtendedTilesFinally must run afterwards, because it uses
	/// that count to find the tiles to destroy.
	/// </summary>
	public void DestoryExtendedTiles() {
		GameData.isPizzleExtednd = false;
		// animation and destory
		for(int i = 9, len = GameData.totalTileNum; i <len; i++) {
			TileHandler th = tiles[i].GetComponent<TileHandler>();
			th.StartDestroyAni();
		}
	}

	/// <summary>
	/// Destroys tiles 9 up to the current count, then sets the count back to 9 so loops stop at the
	/// inner grid. Slots 9–24 keep references to the destroyed objects until ExtendTilesForLevel2
	/// fills them again.
	/// </summary>
	public void DestoryExtendedTilesFinally() {
		for(int i = 9, len = GameData.totalTileNum; i <len; i++) {
			Destroy(tiles[i]);
		}

		GameData.totalTileNum = 9;
	}

	/// <summary>
	/// Passes time and delay to the take-off animation of every live tile; BackToGameFromTakeOff
	/// reverses it with its own duration.
	/// </summary>
	public void EnterTakeOff(float time, float delay) {
		for(int i = 0, len = GameData.totalTileNum; i <len; i++) {
			TileHandler th = tiles[i].GetComponent<TileHandler>();
			th.startTakeOffAni(time, delay);
		}
	}

	public void BackToGameFromTakeOff(float inTime) {
		for(int i = 0, len = GameData.totalTileNum; i <len; i++) {
			TileHandler th = tiles[i].GetComponent<TileHandler>();
			th.backFromTake(inTime);
		}
	}

	/// <summary>
	/// Returns the world-space centre of a tile; num must index a tile that still exists.
	/// </summary>
	public Vector3 getTilePosition(int num) {
		return tiles[num].transform.position;
	}

	/// <summary>
	/// Schedules PromptNextTile by its method name; KillCurrentPrompt cancels any call still
	/// pending.
	/// </summary>
	public void PromptNextTileWithDelay(float delay) {
		Invoke("PromptNextTile", delay);
	}

	/// <summary>
	/// Draws numbers from GameData.getNextTileNum and calls itself until it gets one that is not
	/// the active, bonus or enemy tile and not a wall. The old prompt must be killed before the new
	/// number is stored, because KillCurrentPrompt copies the current number into
	/// prevActiveTileNum.
	/// </summary>
	public void PromptNextTile() {
		int tileNum = GameData.getNextTileNum();
		TileHandler th = GetTileHandler(tileNum);
		bool isBlocker = th.isBlocker;
		if( tileNum != GameData.currentActiveTileNum &&
			tileNum != GameData.currentBonusItemNum &&  
			tileNum != GameData.currentEnemyItemNum &&
			isBlocker!= true 
		  )  {
			KillCurrentPrompt();
			GameData.currentActiveTileNum = tileNum;
			th.SetActive(TileHandler.ACTIVE_TYPE_BASIC_SCORE);

			// In TimeAttackCountManager to invoke prompting sound.
			OnPromptedTile();
		} else {
			// Rejected draw: ask GameData for another number.
			PromptNextTile();
		}
	}

	/// <summary>
	/// Shows the enemy state on the tile named by GameData.currentEnemyItemNum, so that number must
	/// already be a valid index.
	/// </summary>
	public void PromptEnemyTile() {
		TileHandler th = GetTileHandler(GameData.currentEnemyItemNum);
		th.SetActive(TileHandler.ACTIVE_TYPE_ENEMY);
	}

	/// <summary>
	/// Cancels any pending delayed prompt. When a tile is active (-1 means none), it plays that
	/// tile's normal-score outro, moves its number to prevActiveTileNum and marks no tile active.
	/// </summary>
	public void KillCurrentPrompt() {
		CancelInvoke("PromptNextTile");
		
		if( GameData.currentActiveTileNum>=0 ) {
			TileHandler th = GetTileHandler(GameData.currentActiveTileNum);
			// This bool test is false for a destroyed Unity object as well as for null.
			if( th ) {
				// false is for normal score not bonus score.
				th.StartOutro(false);
			}
			
			GameData.prevActiveTileNum = GameData.currentActiveTileNum;
			GameData.currentActiveTileNum = -1;
		} 
	}

	/// <summary>
	/// Sets activeType on the bonus tile directly before its bonus outro, so the outro runs as the
	/// extra-bonus type.
	/// </summary>
	public void PlayOutroForBonusItem() {
		TileHandler th = GetTileHandler(GameData.currentBonusItemNum);
		if( th ) {
			th.activeType = TileHandler.ACTIVE_TYPE_EXTRA_BONUS;
			th.StartOutro(true);
		}
	}

	/// <summary>
	/// Does the same for the enemy tile, but through SetActive instead of writing the field.
	/// </summary>
	public void PlayOutroForEnemyItem() {
		TileHandler th = GetTileHandler(GameData.currentEnemyItemNum);
		if( th ) {
			th.SetActive(TileHandler.ACTIVE_TYPE_ENEMY);
			th.StartOutro(true);
		}
	}

	/// <summary>
	/// Resets the board: no active tile, every live tile inactive, then all walls removed. Unlike
	/// KillCurrentPrompt, it neither updates prevActiveTileNum nor cancels a pending prompt.
	/// </summary>
	public void Clear() {
		GameData.currentActiveTileNum = -1;

		for(int i = 0, len = GameData.totalTileNum; i <len; i++) {
			TileHandler th = tiles[i].GetComponent<TileHandler>();
			th.SetInactive();
		}

		// set blocker or not
		RemoveBlockers();
	}

	// when user touch the photo after a certain seconds
	public void OnHittedTileHandler() {
		// Precondition: currentActiveTileNum must be a real tile index, not -1.
		TileHandler th = GetTileHandler(GameData.currentActiveTileNum);
		th.StartOutro(false);
	}

	// This part is still very immature code so it's okay if you may have many efficeint idea for this part.
	public void AddBlockers() {
		// Clears the previous pattern so only one wall pattern stands at a time.
		RemoveBlockers();
		
		// this part should be simplified, however I don't know how I can mix different type num[] into for example one array.
		// I just didn't know  that so I did it with bad way. 
		ArrayList blockerArrays = new ArrayList();

		// Each tier spans divNum counts after the first 15. If COUNT_FOR_ADDING_TIME were 2,
		// divNum would be 10: counts below 25 use tier 1, 25–34 use tier 2, and 75 and above fall
		// to the last tier, which is level 7.
		int divNum = LevelManager.COUNT_FOR_ADDING_TIME * 5;

		// initializations
		if(GameData.currentCount<LevelManager.AMOUNT_FOR_NEXT_LEVEL + divNum*1) {
			// Each tier lists 16 candidate patterns of tile indexes. Patterns hold one wall here
			// and two to six in later tiers.
			int[] elements1 = {0};
			int[] elements2 = {1};
			int[] elements3 = {2};
			int[] elements4 = {3};
			int[] elements5 = {5};
			int[] elements6 = {6};
			int[] elements7 = {7};
			int[] elements8 = {8};
			int[] elements9 = {11};
			int[] elements10 = {16};
			int[] elements11 = {17};
			int[] elements12 = {22};
			int[] elements13 = {9};
			int[] elements14 = {13};
			int[] elements15 = {20};
			int[] elements16 = {24};	
			blockerArrays.Add( elements1 );
			blockerArrays.Add( elements2 );
			blockerArrays.Add( elements3 );
			blockerArrays.Add( elements4 );
			blockerArrays.Add( elements5 );
			blockerArrays.Add( elements6 );
			blockerArrays.Add( elements7 );
			blockerArrays.Add( elements8 );
			blockerArrays.Add( elements9 );
			blockerArrays.Add( elements10 );
			blockerArrays.Add( elements11 );
			blockerArrays.Add( elements12 );
			blockerArrays.Add( elements13 );
			blockerArrays.Add( elements14 );
			blockerArrays.Add( elements15 );
			blockerArrays.Add( elements16 );
			
			GameData.SetGameLevel(1);
		} else if(GameData.currentCount<LevelManager.AMOUNT_FOR_NEXT_LEVEL + divNum*2) {
			int[] elements1 = {0, 1};
			int[] elements2 = {1, 2};
			int[] elements3 = {2, 15};
			int[] elements4 = {3, 4};
			int[] elements5 = {5, 8};
			int[] elements6 = {6, 7};
			int[] elements7 = {7, 22};
			int[] elements8 = {8, 19};
			int[] elements9 = {11, 1};
			int[] elements10 = {16, 3};
			int[] elements11 = {17, 5};
			int[] elements12 = {22, 23};
			int[] elements13 = {9, 10};
			int[] elements14 = {13, 15};
			int[] elements15 = {20, 21};
			int[] elements16 = {24,19};	

			blockerArrays.Add( elements1 );
			blockerArrays.Add( elements2 );
			blockerArrays.Add( elements3 );
			blockerArrays.Add( elements4 );
			blockerArrays.Add( elements5 );
			blockerArrays.Add( elements6 );
			blockerArrays.Add( elements7 );
			blockerArrays.Add( elements8 );
			blockerArrays.Add( elements9 );
			blockerArrays.Add( elements10 );
			blockerArrays.Add( elements11 );
			blockerArrays.Add( elements12 );
			blockerArrays.Add( elements13 );
			blockerArrays.Add( elements14 );
			blockerArrays.Add( elements15 );
			blockerArrays.Add( elements16 );

			GameData.SetGameLevel(2);
		} else if(GameData.currentCount<LevelManager.AMOUNT_FOR_NEXT_LEVEL + divNum*3) {
			int[] elements1 = {0, 1, 19};
			int[] elements2 = {1, 2, 21};
			int[] elements3 = {2, 15, 22};
			int[] elements4 = {3, 4, 24};
			int[] elements5 = {5, 8, 14};
			int[] elements6 = {6, 7, 13};
			int[] elements7 = {7, 22, 12};
			int[] elements8 = {8, 19, 18};
			int[] elements9 = {11, 1, 23};
			int[] elements10 = {16, 3, 19};
			int[] elements11 = {17, 5, 16};
			int[] elements12 = {22, 23, 1};
			int[] elements13 = {9, 10, 8};
			int[] elements14 = {13, 15, 6};
			int[] elements15 = {20, 21, 2};
			int[] elements16 = {24, 19, 0};
			blockerArrays.Add( elements1 );
			blockerArrays.Add( elements2 );
			blockerArrays.Add( elements3 );
			blockerArrays.Add( elements4 );
			blockerArrays.Add( elements5 );	
			blockerArrays.Add( elements6 );	
			blockerArrays.Add( elements7 );
			blockerArrays.Add( elements8 );
			blockerArrays.Add( elements9 );
			blockerArrays.Add( elements10 );
			blockerArrays.Add( elements11 );
			blockerArrays.Add( elements12 );
			blockerArrays.Add( elements13 );
			blockerArrays.Add( elements14 );
			blockerArrays.Add( elements15 );
			blockerArrays.Add( elements16 );
			GameData.SetGameLevel(3);
		} else if(GameData.currentCount<LevelManager.AMOUNT_FOR_NEXT_LEVEL + divNum*4) {
			int[] elements1 = {0, 1, 3};
			int[] elements2 = {1, 2, 15};
			int[] elements3 = {2, 15, 17};
			int[] elements4 = {3, 4, 1};
			int[] elements5 = {5, 8, 19};
			int[] elements6 = {6, 7, 21};
			int[] elements7 = {7, 22, 4};
			int[] elements8 = {8, 19, 17};
			int[] elements9 = {11, 1, 12};
			int[] elements10 = {16, 3, 14};
			int[] elements11 = {17, 5, 19};
			int[] elements12 = {22, 23, 8};
			int[] elements13 = {9, 10, 0};
			int[] elements14 = {13, 15, 2};
			int[] elements15 = {20, 21, 6};
			int[] elements16 = {24, 19, 8};
			blockerArrays.Add( elements1 );
			blockerArrays.Add( elements2 );
			blockerArrays.Add( elements3 );
			blockerArrays.Add( elements4 );
			blockerArrays.Add( elements5 );	
			blockerArrays.Add( elements6 );	
			blockerArrays.Add( elements7 );
			blockerArrays.Add( elements8 );
			blockerArrays.Add( elements9 );
			blockerArrays.Add( elements10 );
			blockerArrays.Add( elements11 );
			blockerArrays.Add( elements12 );
			blockerArrays.Add( elements13 );
			blockerArrays.Add( elements14 );
			blockerArrays.Add( elements15 );
			blockerArrays.Add( elements16 );
			GameData.SetGameLevel(4);
		} else if(GameData.currentCount<LevelManager.AMOUNT_FOR_NEXT_LEVEL + divNum*5) {
			int[] elements1 = {0, 1, 19, 24};
			int[] elements2 = {1, 2, 12, 22};
			int[] elements3 = {2, 15, 18, 6};
			int[] elements4 = {6, 7, 5, 10};
			int[] elements5 = {8, 23, 12, 14};
			int[] elements6 = {6, 7, 10, 13};
			int[] elements7 = {7, 22, 14, 12};
			int[] elements8 = {8, 19, 10, 0};
			int[] elements9 = {11, 1, 18, 19};
			int[] elements10 = {16, 3, 15, 23};
			int[] elements11 = {17, 5, 0, 21};
			int[] elements12 = {22, 23, 0, 1};
			int[] elements13 = { 14, 0, 8, 19};
			int[] elements14 = { 13, 15, 3, 6};
			int[] elements15 = { 20, 21, 2, 12};
			int[] elements16 = { 24, 19, 0, 1};
			blockerArrays.Add( elements1 );
			blockerArrays.Add( elements2 );
			blockerArrays.Add( elements3 );
			blockerArrays.Add( elements4 );
			blockerArrays.Add( elements5 );	
			blockerArrays.Add( elements6 );	
			blockerArrays.Add( elements7 );
			blockerArrays.Add( elements8 );
			blockerArrays.Add( elements9 );
			blockerArrays.Add( elements10 );
			blockerArrays.Add( elements11 );
			blockerArrays.Add( elements12 );
			blockerArrays.Add( elements13 );
			blockerArrays.Add( elements14 );
			blockerArrays.Add( elements15 );
			blockerArrays.Add( elements16 );
			GameData.SetGameLevel(5);
		} else if(GameData.currentCount<LevelManager.AMOUNT_FOR_NEXT_LEVEL + divNum*6) {
			int[] elements1 = {0, 1, 2, 3, 4};
			int[] elements2 = {1, 2, 4,5, 20};
			int[] elements3 = {2, 15, 5, 17, 18};
			int[] elements4 = {3, 4, 6, 7, 13};
			int[] elements5 = {5, 8, 17, 19, 10};
			int[] elements6 = {6, 7, 21, 22, 13, 10};
			int[] elements7 = {7, 22, 8, 23, 9};
			int[] elements8 = {8, 19, 23, 24, 14, 0};
			int[] elements9 = {11, 1, 12, 2, 22};
			int[] elements10 = {16, 3, 18, 6, 15};
			int[] elements11 = {17, 5, 2, 15, 18};
			int[] elements12 = {22, 23, 7, 8};
			int[] elements13 = {9, 10, 14, 0, 19};
			int[] elements14 = {13, 15, 12, 2, 6, 21};
			int[] elements15 = {20, 21, 18, 6, 2, 15};
			int[] elements16 = {24, 19, 8, 23, 10, 0};
			blockerArrays.Add( elements1 );
			blockerArrays.Add( elements2 );
			blockerArrays.Add( elements3 );
			blockerArrays.Add( elements4 );
			blockerArrays.Add( elements5 );	
			blockerArrays.Add( elements6 );	
			blockerArrays.Add( elements7 );
			blockerArrays.Add( elements8 );
			blockerArrays.Add( elements9 );
			blockerArrays.Add( elements10 );
			blockerArrays.Add( elements11 );
			blockerArrays.Add( elements12 );
			blockerArrays.Add( elements13 );
			blockerArrays.Add( elements14 );
			blockerArrays.Add( elements15 );
			blockerArrays.Add( elements16 );
			GameData.SetGameLevel(6);
		} else {
			int[] elements1 = {0, 8};
			int[] elements2 = {16, 3, 4, 5};
			int[] elements3 = {11, 1, 4, 7};
			int[] elements4 = {2, 5, 8, 23};
			int[] elements5 = {10, 0, 8, 23};
			int[] elements6 = {14, 0, 8, 19};
			int[] elements7 = {18, 6, 12, 2};
			int[] elements8 = {0, 1, 2, 21, 19};
			int[] elements9 = {6, 7, 8, 19};
			int[] elements10 = {0, 3, 6, 21, 15};
			int[] elements11 = {1, 4, 7, 22};
			int[] elements12 = {2, 5, 8, 23};
			int[] elements13 = {9, 12, 13, 6, 7};
			int[] elements14 = {20, 0, 3, 15, 24};
			int[] elements15 = {3, 4, 5};
			int[] elements16 = {14, 0, 15, 13, 22};
			blockerArrays.Add( elements1 );
			blockerArrays.Add( elements2 );
			blockerArrays.Add( elements3 );
			blockerArrays.Add( elements4 );
			blockerArrays.Add( elements5 );	
			blockerArrays.Add( elements6 );	
			blockerArrays.Add( elements7 );
			blockerArrays.Add( elements8 );
			blockerArrays.Add( elements9 );
			blockerArrays.Add( elements10 );
			blockerArrays.Add( elements11 );
			blockerArrays.Add( elements12 );
			blockerArrays.Add( elements13 );
			blockerArrays.Add( elements14 );
			blockerArrays.Add( elements15 );
			blockerArrays.Add( elements16 );
			GameData.SetGameLevel(7);
		}

		int randMin = 0;
		int randMax = blockerArrays.Count-1;
		// Rounds a float drawn from [0, 15] to an index. Indexes 1–14 each get a unit-wide slice,
		// while 0 and 15 get only the half slices at the ends.
		int cartNumRnd = Mathf.RoundToInt( UnityEngine.Random.Range((float)randMin, (float)randMax) );
		int[] ele = blockerArrays[ cartNumRnd ] as int[];

		// Set when any tile in the chosen pattern is the current bonus or enemy tile.
		bool isOnBonusOrEnemyTile = false;
		
		for(int i=0; i<ele.Length; i++) {
			TileHandler th = GetTileHandler(ele[i]);
			int num = th.index;
			if( num == GameData.currentBonusItemNum || num == GameData.currentEnemyItemNum ) {
				isOnBonusOrEnemyTile = true;
			}
		}
		
		// Walls go up only when the pattern avoids both the bonus and the enemy tile. Otherwise
		// AddBlockers runs again from the start, clearing walls and choosing the tier and pattern
		// anew.
		if(!isOnBonusOrEnemyTile) {
			for(int i=0; i<ele.Length; i++) {
				TileHandler th = GetTileHandler(ele[i]);
				th.SetBlockingWall();
			}
		} else {
			Debug.Log("////// FOUND ISSUE WHILE MAKING BLOCKER");
			AddBlockers();
		}
	}

	/// <summary>
	/// Returns every live tile to normal; the bool test skips a handler that is missing or
	/// destroyed.
	/// </summary>
	public void RemoveBlockers() {
		for(int i = 0, len = GameData.totalTileNum; i <len; i++) {
			TileHandler th = tiles[i].GetComponent<TileHandler>();
			if(th) {
				th.BackToNormalFromBlocker();
			}
		}
	}

	/// <summary>
	/// Looks the handler up by array index with no range check, so inNum must be between 0 and
	/// totalTileNum-1 and name a tile that still exists.
	/// </summary>
	public TileHandler GetTileHandler(int inNum) {
		return tiles[inNum].GetComponent<TileHandler>();
	}

}
