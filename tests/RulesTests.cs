/*
 * Checks level rules, colour conversion, tile behaviour and the microphone detector by calling
 * game code directly and asserting on its results, on shared static GameData and on counted
 * events. Level tests attach a counter to every LevelManager event before creating and restarting
 * a level, so events raised during Restart are counted too. Scene tests build the program, advance
 * time with "wait" commands through Run, then act on components found in the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
	// Counts each LevelManager event as it is raised.
	static Dictionary<string, int> CountEvents ()
	{
		var counts = new Dictionary<string, int> ();
		// Each event gets a LevelAction handler with a null target, so every LevelManager event
		// must be static and of that delegate type. Each handler increments the dictionary entry
		// keyed by its own event name.
		foreach (var e in typeof (LevelManager).GetEvents ()) {
			string name = e.Name;
			counts[name] = 0;
			e.AddEventHandler (null, new LevelManager.LevelAction (() => counts[name]++));
		}
		return counts;
	}

	// A LevelManager just restarted, with its events counted.
	static LevelManager Restarted (out Dictionary<string, int> counts)
	{
		counts = CountEvents ();
		LevelManager level = new LevelManager ();
		level.Restart ();
		Host.Frame ();
		return level;
	}

	[Fact]
	public void HexColoursConvertBothWays ()
	{
		// The alpha of 10 does not appear in the result: only the three colour channels are
		// written, as two uppercase hex digits each (128 becomes 80).
		Assert.Equal ("FF8000", Utility.ColorToHex (new Color32 (255, 128, 0, 10)));
		Color c = Utility.HexToColor ("0e1a22");
		// Scaling each float channel by 255 and rounding recovers the bytes, so 0x0e (14) becomes
		// 14/255 and then 14 again. The lowercase input comes back in uppercase.
		Assert.Equal ("0E1A22", Utility.ColorToHex (new Color32 ((byte)Mathf.RoundToInt (c.r * 255), (byte)Mathf.RoundToInt (c.g * 255), (byte)Mathf.RoundToInt (c.b * 255), 255)));
		Assert.Equal (1f, c.a);
	}

	[Fact]
	public void HexToColorRefusesShortOrBadText ()
	{
		// Four digits fail with a range error, while six digits that are not valid hex fail with a
		// format error.
		Assert.Throws<ArgumentOutOfRangeException> (() => Utility.HexToColor ("FF80"));
		Assert.Throws<FormatException> (() => Utility.HexToColor ("GG8000"));
	}

	[Fact]
	public void EveryFifthCountAddsTheWholeAmountBelowTheMaximum ()
	{
		LevelManager level = Restarted (out var counts);
		for (int i = 0; i < 4; i++) level.HittedEnemyItem ();
		// Four scores leave restSeconds at 10 with no time added. The fifth score, applied on
		// Update, adds AMOUNT_FOR_ADDING_TIME exactly once.
		for (int i = 0; i < 4; i++) level.AddScore ();
		level.Update ();
		Assert.Equal (10, level.restSeconds);
		Assert.Equal (0, counts["OnTimeAdded"]);

		level.AddScore ();
		level.Update ();
		Assert.Equal (1, counts["OnTimeAdded"]);
		Assert.Equal (10 + LevelManager.AMOUNT_FOR_ADDING_TIME, level.restSeconds);
		Assert.True (level.restSeconds < level.MAX_TIME);
	}

	[Fact]
	public void GameLevelTiersSetTheDifficulty ()
	{
		GameData.SetGameLevel (3);
		// Each SetGameLevel call rewrites the static tuning values, so later tests see whichever
		// tier was set last.
		Assert.Equal ((15, 7), (LevelManager.AMOUNT_FOR_ADDING_TIME, LevelManager.AMOUNT_FOR_REMOVING_TIME));
		GameData.SetGameLevel (6);
		Assert.Equal ((0.75f, 0.85f), (LevelManager.percent_adding_bonus_item, LevelManager.percent_adding_enemy_item));
		GameData.SetGameLevel (7);
		Assert.Equal ((10, 12, 1f), (LevelManager.AMOUNT_FOR_ADDING_TIME, LevelManager.AMOUNT_FOR_REMOVING_TIME, LevelManager.percent_adding_enemy_item));
	}

	[Fact]
	public void TimeOverComesWhenAnEnemyTakesTheLastSeconds ()
	{
		LevelManager level = Restarted (out var counts);
		// Five hits raise OnTimeRemoved. The sixth raises OnTimeOver instead and clears isGameOn.
		for (int i = 0; i < 6; i++) level.HittedEnemyItem ();
		Assert.Equal ((5, 1), (counts["OnTimeRemoved"], counts["OnTimeOver"]));
		Assert.False (GameData.isGameOn);
	}

	[Fact]
	public void PromptNeverPicksTheActiveBonusEnemyOrAWallTile ()
	{
		Program.Build (false);
		Run ("wait 2.5");
		TileManager tiles = Find<TileManager> ();
		for (int i = 0; i < 5; i++) tiles.GetTileHandler (i).SetBlockingWall ();
		(GameData.currentBonusItemNum, GameData.currentEnemyItemNum, GameData.currentActiveTileNum) = (5, 6, 7);
		tiles.PromptNextTile ();
		Assert.Equal (8, GameData.currentActiveTileNum);
		Assert.True (tiles.GetTileHandler (8).isActive);
		tiles.PromptNextTile ();
		Assert.Equal ((7, 8), (GameData.currentActiveTileNum, GameData.prevActiveTileNum));
	}

	[Fact]
	public void WallPatternsFollowTheCountTierAndAvoidBonusAndEnemyTiles ()
	{
		Program.Build (false);
		Run ("wait 2.5");
		TileManager tiles = Find<TileManager> ();
		tiles.ExtendTilesForLevel2 ();
		Run ("wait 0.1");
		// Counts blocker flags over tiles 0–24, the grid after the level-2 extension.
		int Walls () => Enumerable.Range (0, 25).Count (i => tiles.GetTileHandler (i).isBlocker);

		// A count of 45 gives tier 2 with two walls, and a count of 200 gives tier 7.
		GameData.currentCount = 45;
		tiles.AddBlockers ();
		Assert.Equal ((2, 2), (GameData.currentGameLevel, Walls ()));
		GameData.currentCount = 200;
		tiles.AddBlockers ();
		Assert.Equal (7, GameData.currentGameLevel);

		(GameData.currentCount, GameData.currentBonusItemNum, GameData.currentEnemyItemNum) = (16, 0, 8);
		for (int i = 0; i < 40; i++) {
			tiles.AddBlockers ();
			Assert.Equal ((1, 1, false, false), (GameData.currentGameLevel, Walls (), tiles.GetTileHandler (0).isBlocker, tiles.GetTileHandler (8).isBlocker));
		}
	}

	[Fact]
	public void TileRefusesToStartWhileActiveOrInOutroAndEndsInactive ()
	{
		Program.Build (false);
		Run ("wait 2.5");
		TileHandler tile = Find<TileManager> ().GetTileHandler (0);
		tile.StartOutro (false);
		Assert.Equal ("Inactive", tile.renderer.material.mainTexture.name);
		tile.SetActive (TileHandler.ACTIVE_TYPE_BASIC_SCORE);
		// The second SetActive is ignored because the tile is already active.
		tile.SetActive (TileHandler.ACTIVE_TYPE_ENEMY);
		Assert.Equal (TileHandler.ACTIVE_TYPE_BASIC_SCORE, tile.activeType);
		tile.StartOutro (false);
		// This SetActive, made during the outro, is also ignored, and the tile stays inactive.
		tile.SetActive (TileHandler.ACTIVE_TYPE_ENEMY);
		Assert.Equal ((false, TileHandler.ACTIVE_TYPE_BASIC_SCORE), (tile.isActive, tile.activeType));
		Run ("wait 1.2");
		Assert.Equal ("Inactive", tile.renderer.material.mainTexture.name);
		tile.SetActive (TileHandler.ACTIVE_TYPE_ENEMY);
		Assert.StartsWith ("Intro_Cross_", tile.renderer.material.mainTexture.name);
	}

	[Fact]
	public void DetectorWaitsForQuietAndForgetsARumbleThatStops ()
	{
		Program.Build (false);
		// Unbroken rumble leaves the detector at its init step with a zero init count.
		Run ("mic " + Wav ((25, true)), "wait 25");
		Assert.Equal (("STEP_INIT", 0), (Detector ("currentDetectorStep").ToString (), (int)Detector ("countDetectorInit")));

		// After quiet, a short rumble and more quiet, the detector reaches takeoff detection with
		// over 100 counts. Twenty more seconds reset that count without playing takeOffClip.
		Run ("mic " + Wav ((20, false), (4, true), (30, false)), "wait 30");
		Assert.Equal ("STEP_DETECTING_TAKEOFF", Detector ("currentDetectorStep").ToString ());
		Assert.True ((int)Detector ("countDetectorTakeOff") > 100);
		Run ("wait 20");
		Assert.Equal (0, (int)Detector ("countDetectorTakeOff"));
		Assert.DoesNotContain ("takeOffClip", output.ToString ());
	}
}
