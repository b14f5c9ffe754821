using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
	// Counts each LevelManager event as it is raised.
	static Dictionary<string, int> CountEvents ()
	{
		var counts = new Dictionary<string, int> ();
		foreach (var e in typeof (LevelManager).GetEvents ()) {
			string name = e.Name;
			counts[name] = 0;
			e.AddEventHandler (null, new LevelManager.LevelAction (() => counts[name]++));
		}
		return counts;
	}

	[Fact]
	public void HexColoursConvertBothWays ()
	{
		Assert.Equal ("FF8000", Utility.ColorToHex (new Color32 (255, 128, 0, 10)));
		Color c = Utility.HexToColor ("0e1a22");
		Assert.Equal ("0E1A22", Utility.ColorToHex (new Color32 ((byte)Mathf.RoundToInt (c.r * 255), (byte)Mathf.RoundToInt (c.g * 255), (byte)Mathf.RoundToInt (c.b * 255), 255)));
		Assert.Equal (1f, c.a);
	}

	[Fact]
	public void HexToColorRefusesShortOrBadText ()
	{
		Assert.Throws<ArgumentOutOfRangeException> (() => Utility.HexToColor ("FF80"));
		Assert.Throws<FormatException> (() => Utility.HexToColor ("GG8000"));
	}

	[Fact]
	public void EveryFifthCountAddsTimeUpToTheMaximum ()
	{
		var counts = CountEvents ();
		LevelManager level = new LevelManager ();
		level.Restart ();
		Host.Frame ();
		level.HittedEnemyItem ();
		for (int i = 0; i < 4; i++) level.AddScore ();
		level.Update ();
		Assert.Equal (25, level.restSeconds);
		Assert.Equal (0, counts["OnTimeAdded"]);

		level.AddScore ();
		level.Update ();
		Assert.Equal (1, counts["OnTimeAdded"]);
		Assert.Equal (level.MAX_TIME, level.restSeconds);
		Assert.Equal (50, GameData.currentScore);
	}

	[Fact]
	public void FifteenthCountInLevelOneGoesToLevelTwoInsteadOfPrompting ()
	{
		var counts = CountEvents ();
		LevelManager level = new LevelManager ();
		level.Restart ();
		for (int i = 0; i < 15; i++) level.AddScore ();
		Assert.Equal (14, counts["OnPromptNextTile"]);
		Assert.Equal (1, counts["OnNavigateToLevel2"]);
		Assert.False (GameData.isGameOn);
	}

	[Fact]
	public void GameLevelTiersSetTheDifficulty ()
	{
		GameData.SetGameLevel (3);
		Assert.Equal ((15, 7), (LevelManager.AMOUNT_FOR_ADDING_TIME, LevelManager.AMOUNT_FOR_REMOVING_TIME));
		GameData.SetGameLevel (6);
		Assert.Equal ((0.75f, 0.85f), (LevelManager.percent_adding_bonus_item, LevelManager.percent_adding_enemy_item));
		GameData.SetGameLevel (7);
		Assert.Equal ((10, 12, 1f), (LevelManager.AMOUNT_FOR_ADDING_TIME, LevelManager.AMOUNT_FOR_REMOVING_TIME, LevelManager.percent_adding_enemy_item));
	}
}
