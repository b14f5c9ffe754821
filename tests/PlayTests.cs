/*
 * Plays the built game through Program.Build and Run's text commands (wait, tilt, keys, click,
 * mic, send, escape), then checks the scene, GameData's static fields and the console lines the
 * game writes, such as "audio: …" and "android: …". The helpers below read live state: the active
 * tiles, a renderer's texture name, the prompted tile and the ball's position. Timings in the
 * tests follow the game's own clocks, so a wait that is too short or too long moves an assertion
 * to the wrong side of an event. Builds given true stay idle until the app's start message
 * arrives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test for each thing the game does, played through the example's scene and commands.
public class PlayTests : GameTest
{
	/// <summary>
	/// Only tiles on active objects count, so the 9 and 25 asserted below are the board sizes
	/// actually shown.
	/// </summary>
	static TileHandler[] Tiles => Host.Objects.Select (o => o.GetComponent<TileHandler> ()).Where (t => t != null && t.gameObject.activeSelf).ToArray ();
	/// <summary>
	/// Reads sharedMaterial rather than material, because the stub's material getter would make the
	/// renderer its own "(Instance)" copy just by being checked.
	/// </summary>
	static string Texture (Component c) => c.renderer.sharedMaterial.mainTexture.name;
	/// <summary>
	/// The tile the game is prompting now, looked up by GameData.currentActiveTileNum.
	/// </summary>
	static TileHandler ActiveTile => Find<TileManager> ().GetTileHandler (GameData.currentActiveTileNum);
	static Vector3 Ball => Find<PlayerController> ().transform.position;

	[Fact]
	public void StartRaisesTheBoardAndDropsTheBall ()
	{
		Program.Build (false);
		Run ("wait 2.5");
		Assert.Equal (9, Tiles.Length);
		// Every tile sits within 0.001 of y = -0.005 and inside ±1 on x and z, which is the 3×3
		// board around the origin.
		Assert.All (Tiles, t => Assert.True (Mathf.Abs (t.transform.position.y + 0.005f) < 0.001f && Mathf.Abs (t.transform.position.x) <= 1 && Mathf.Abs (t.transform.position.z) <= 1));
		Assert.Equal (("30", "0"), (Text ("text_leftTime"), Text ("text_score")));
		Run ("wait 1");
		Assert.Contains ("audio: bgSoundClip", output.ToString ());
		Assert.Equal (0.3f, Ball.y, 2);
	}

	[Fact]
	public void TiltAndKeysRollTheBallUntilWallsAndRaisedTilesStopIt ()
	{
		Program.Build (false);
		Run ("wait 3", "tilt 1 0", "wait 2");
		// Tilting toward +x for 2 s leaves the ball held by the wall at x 1.45; the keys then stop
		// it at z -1.45 and x -1.45 the same way.
		Assert.Equal (1.45f, Ball.x, 2);
		Assert.Equal (0.3f, Ball.y, 2);
		Run ("tilt 0 0", "keys 0 -1", "wait 2");
		Assert.Equal (-1.45f, Ball.z, 2);
		Run ("keys -1 0", "wait 2");
		// Raises tile 3 as a wall and waits 1.5 s for it to rise; rolling toward +z from z -1.45
		// then stops at -0.475 - 0.3 = -0.775, short of that tile.
		Find<TileManager> ().GetTileHandler (3).SetBlockingWall ();
		Run ("wait 1.5", "keys 0 1", "wait 2");
		Assert.Equal (-1.45f, Ball.x, 2);
		Assert.Equal (-0.475f - 0.3f, Ball.z, 2);
	}

	[Fact]
	public void ScoreItemGivesTenPlaysTheOutroAndPromptsAnotherTile ()
	{
		Program.Build (false);
		Run ("wait 4");
		TileHandler prompted = ActiveTile;
		Assert.StartsWith ("Intro_", Texture (prompted));
		// The score item is spawned on the prompted tile, so their x positions match exactly.
		Assert.Equal (prompted.transform.position.x, Named ("ScoreItem(Clone)").Single ().transform.position.x);
		PickUp ();
		Assert.Equal ("10", Text ("text_score"));
		Assert.StartsWith ("Outro_Circle_", Texture (prompted));
		Assert.Contains ("audio: scoreAudioClip", output.ToString ());
		// After 1.5 s the outro has finished, the tile shows "Inactive" and a different tile gets
		// the intro.
		Run ("wait 1.5");
		Assert.Equal ("Inactive", Texture (prompted));
		Assert.NotEqual (prompted, ActiveTile);
		Assert.StartsWith ("Intro_", Texture (ActiveTile));
	}

	[Fact]
	public void EveryFifthPickUpAddsTime ()
	{
		Program.Build (false);
		Run ("wait 3");
		PickUps (4);
		// Four pickups leave the clock below 30 because time has passed; the fifth resets it to 30
		// with "+18 Time".
		Assert.NotEqual ("30", Text ("text_leftTime"));
		PickUp ();
		Assert.Equal (("30", "+18 Time"), (Text ("text_leftTime"), Text ("timeAddedMsg")));
		Assert.Contains ("audio: timesUpClip", output.ToString ());
	}

	[Fact]
	public void BonusItemGivesThirtyAndTheArrowOutro ()
	{
		Program.Build (false);
		Run ("wait 3");
		// Raised to 1 after the start so a bonus item comes with the next pickups; PickUp then
		// waits up to 15 s for one to be live.
		LevelManager.percent_adding_bonus_item = 1;
		PickUps (4);
		TileHandler bonusTile = Find<TileManager> ().GetTileHandler (GameData.currentBonusItemNum);
		PickUp ("BonusItem(Clone)");
		// 4 score items × 10 = 40, plus 30 for the bonus = 70.
		Assert.Equal (("70", "+30 Score"), (Text ("text_score"), Text ("timeAddedMsg")));
		Assert.StartsWith ("Outro_Arrow_", Texture (bonusTile));
	}

	[Fact]
	public void FifteenthPickUpUnfoldsLevelTwo ()
	{
		Program.Build (false);
		Run ("wait 3");
		PickUps (15);
		// The game is off while the board unfolds; 3 s later there are 25 tiles at distinct
		// places, walls reaching x 3.25 (2.25 on level one) and the camera raised to 9.32 (6 on
		// level one).
		Assert.False (GameData.isGameOn);
		Run ("wait 3");
		Assert.Equal (25, Tiles.Length);
		Assert.Equal (25, Tiles.Select (t => (t.transform.position.x, t.transform.position.z)).Distinct ().Count ());
		Assert.Equal (3.25f, Named ("Wall(Clone)").Max (w => w.transform.position.x));
		Assert.Equal (9.32f, Camera.main.transform.position.y, 2);
		Assert.True (GameData.isGameOn);
		Assert.Equal (1687.5f, LevelManager.speed);
		PickUp ();
		// 15 × 10 = 150 from level one, and one more score item still gives 10, making 160.
		Assert.Equal ("160", Text ("text_score"));
	}

	[Fact]
	public void LevelTwoRaisesAWallPatternEveryFourthPickUp ()
	{
		Program.Build (false);
		Run ("wait 3");
		PickUps (16);
		Run ("wait 1.5");
		TileHandler wall = Tiles.Single (t => t.isBlocker);
		Assert.Equal (2f, wall.transform.localScale.y, 2);
		// Level two reads as currentGameLevel 1.
		Assert.Equal (1, GameData.currentGameLevel);
		Assert.Contains ("audio: wallExtrudeClip", output.ToString ());
	}

	[Fact]
	public void EnemyItemInLevelTwoRemovesTime ()
	{
		Program.Build (false);
		Run ("wait 3");
		PickUps (15);
		while (Named ("EnemyItem(Clone)").Length == 0) PickUps (4);
		TileHandler enemyTile = Find<TileManager> ().GetTileHandler (GameData.currentEnemyItemNum);
		Assert.StartsWith ("Intro_Cross_", Texture (enemyTile));
		int before = int.Parse (Text ("text_leftTime"));
		PickUp ("EnemyItem(Clone)");
		Assert.Equal ("-" + LevelManager.AMOUNT_FOR_REMOVING_TIME + " Time", Text ("timeAddedMsg"));
		// At most, not exactly, since the clock may also tick while PickUp runs the game for 0.1
		// s.
		Assert.True (int.Parse (Text ("text_leftTime")) <= before - LevelManager.AMOUNT_FOR_REMOVING_TIME);
		Assert.StartsWith ("Outro_Cross_", Texture (enemyTile));
	}

	[Fact]
	public void TimeOverShowsTheRetryOverlayAndItsButtonRestarts ()
	{
		Program.Build (false);
		Run ("wait 3");
		PickUp ();
		// A single pickup adds no time, so 31 s more runs the 30 s clock out; the game freezes
		// with timeScale 0 and shows a box and a button.
		Run ("wait 31");
		Assert.False (GameData.isGameOn);
		Assert.Equal (0, Time.timeScale);
		Assert.All (Tiles, t => Assert.Equal ("Inactive", Texture (t)));
		Assert.Contains ("audio: timesOverClip", output.ToString ());
		Assert.Equal (new[] { "box", "button" }, Host.Gui.Select (g => g.kind));
		// The click at (540, 960) lands on the overlay's button.
		Run ("click 540 960", "wait 3");
		Assert.Empty (Host.Gui);
		Assert.True (GameData.isGameOn);
		// The score starts again from 0 and the one pickup before time over became the high score,
		// 10.
		Assert.Equal (("0", "10"), (Text ("text_score"), Text ("text_highScore")));
		Assert.NotNull (Named ("ScoreItem(Clone)").SingleOrDefault ());
	}

	[Fact]
	public void RestartFromLevelTwoFoldsTheBoardBack ()
	{
		Program.Build (false);
		Run ("wait 3");
		PickUps (15);
		// Waits up to 60 s for level two's clock to run out and freeze the game.
		WaitFor (() => Time.timeScale == 0, 60);
		Run ("click 540 960", "wait 4");
		Assert.Equal (9, Tiles.Length);
		Assert.Equal (2.25f, Named ("Wall(Clone)").Max (w => w.transform.position.x));
		Assert.Equal (6f, Camera.main.transform.position.y, 2);
		Assert.Equal (GAME_LEVEL.LEVEL_1, GameData.current_game_level);
		// 15 pickups × 10 kept as the high score, while the board is back to level one's 9 tiles.
		Assert.Equal ("150", Text ("text_highScore"));
	}

	[Fact]
	public void TakeOffRumblePlaysTheSkySceneAndComesBack ()
	{
		Program.Build (false);
		// The recording is 5 s of silence then 25 s of rumble; takeOffClip is absent after 22 s of
		// play and present after 24 s.
		Run ("mic " + Wav ((5, false), (25, true)), "wait 22");
		Assert.DoesNotContain ("audio: takeOffClip", output.ToString ());
		Run ("wait 2");
		Assert.Contains ("audio: takeOffClip", output.ToString ());
		Run ("wait 8");
		Assert.True (Camera.main.transform.position.y > 100);
		Assert.Single (Named ("TakeOffSkyLineA"));
		Assert.False (GameData.isGameOn);
		Run ("wait 8");
		Assert.Contains ("audio: backFromTakeOffClip", output.ToString ());
		Assert.Equal (6f, Camera.main.transform.position.y, 1);
		Assert.Empty (Named ("TakeOffSky"));
		Assert.True (GameData.isGameOn);
		// The detector's private step, read by reflection, is back to STEP_INIT after the return.
		Assert.Equal ("STEP_INIT", Detector ("currentDetectorStep").ToString ());
	}

	[Fact]
	public void DetectorDebugModeWithoutTheDetectorStillStartsTheGame ()
	{
		// Set before Build so the game reads them as it builds; GameTest puts them back for the
		// next test.
		GameData.USE_DETECTOR_DEBUG_MODE = true;
		GameData.PUSH_USE_DETECTOR_FOR_DESKTOP = false;
		Program.Build (false);
		Run ("wait 3");
		Assert.True (GameData.isGameOn);
		Assert.Equal ("900", Text ("text_leftTime"));
	}

	[Fact]
	public void MusicMovesToTheNextTrackAndStopsAtTimeOver ()
	{
		Program.Build (false);
		Run ("wait 3");
		string first = output.ToString ().Split ('\n').Single (l => l.StartsWith ("audio: bgSoundClip")).Trim ();
		// The next track is the last digit plus one, wrapping after 4: bgSoundClip4 is followed by
		// bgSoundClip0.
		int next = (first.Last () - '0' + 1) % 5;
		Run ("wait 20");
		Assert.Contains ("audio: bgSoundClip" + next, output.ToString ());
		Run ("wait 10");
		// Cleared after 33 s of play, past time over, so the check below only sees the last 25 s,
		// in which no track starts.
		output.GetStringBuilder ().Clear ();
		Run ("wait 25");
		Assert.DoesNotContain ("bgSoundClip", output.ToString ());
	}

	[Fact]
	public void DecorationsSpinPatrolAndGlow ()
	{
		Program.Build (false);
		// Captured before any waiting, so a changed rotation after 4.8 s shows the Rotator
		// turning.
		Quaternion turned = Find<Rotator> ().transform.rotation;
		Run ("wait 4.8");
		Assert.NotEqual (turned, Find<Rotator> ().transform.rotation);
		Vector3 wind = Find<WindZoneHandler> ().transform.position;
		// Still between 4 and -5.92 at 4.8 s, then at -5.92 one second later.
		Assert.True (wind.x < 4 && wind.x > -5.92f);
		Run ("wait 1");
		Assert.Equal (-5.92f, Find<WindZoneHandler> ().transform.position.x, 2);
		// The glow's tint red is 0.5 × 1.125 = 0.5625, checked to three decimals.
		Assert.Equal (0.5f * 1.125f, Find<GlowShaderHandler> ().renderer.sharedMaterial.GetColor ("_TintColor").r, 3);
	}

	[Fact]
	public void EscapeSendsBackPressedThroughTheUiThread ()
	{
		Program.Build (false);
		Run ("wait 3", "escape", "wait 0.1");
		string log = output.ToString ();
		// The range starts at 0, so runOnUiThread must be logged, and at or before onBackPressed.
		Assert.InRange (log.IndexOf ("android: runOnUiThread"), 0, log.IndexOf ("android: onBackPressed"));
	}

	[Fact]
	public void AppMessagesStartPauseResumeAndSlowTheGame ()
	{
		Program.Build (true);
		Run ("wait 3");
		Assert.Empty (Tiles);
		Run ("send CalledToSendHighScore 120", "send CalledStartGameFromDevice", "wait 3");
		Assert.Equal (120, GameData.highestScore);
		Run ("send CalledPauseGameFromDevice", "wait 2");
		// Checks the text without the prefix: during the 2 s pause no UpdateTime 29 is reported at
		// all, but 1.1 s after resuming it is.
		Assert.DoesNotContain ("UpdateTime 29", output.ToString ());
		Run ("send CalledResumeGameFromDevice", "wait 1.1");
		Assert.Contains ("android: UpdateTime 29", output.ToString ());
		Run ("send CallBackToPromptNewHighScore", "wait 0.1");
		// The new high score prompt slows the game to a tenth of normal speed.
		Assert.Equal (0.1f, Time.timeScale);
		Run ("send CallBackToNormalFromPromptNewHighScore", "wait 0.1");
		Assert.Equal (1f, Time.timeScale);
		Run ("send CalledPlayButtonSoundFromDevice", "send CalledPlayNewScreenSoundFromDevice", "send CalledPlayBackSoundFromDevice");
		// The three sounds must be logged back to back in call order; carriage returns are dropped
		// so line endings don't matter.
		Assert.Contains ("audio: buttonClip\naudio: newScreenClip\naudio: backSoundClip", output.ToString ().Replace ("\r", ""));
		// After the mic is stopped and started again, a fresh recording of 5 s silence and 20 s
		// rumble still triggers the take-off.
		Run ("send CalledStopMic", "send CalledStartMic", "mic " + Wav ((5, false), (20, true)), "wait 24");
		Assert.Contains ("android: StartingTakeOff", output.ToString ());
	}

	[Fact]
	public void GameReportsScoreTimeTakeOffAndTimeOverToTheApp ()
	{
		Program.Build (true);
		Run ("send CalledStartGameFromDevice", "wait 3");
		Assert.Contains ("android: UpdateScore 0", output.ToString ());
		Assert.Contains ("android: UpdateTime 30", output.ToString ());
		Assert.Contains ("android: AlertGameIsReadyForFirstTime", output.ToString ());
		Run ("send CalledEnterTakeOffFromDevice", "wait 9");
		Assert.Contains ("android: StartingTakeOff", output.ToString ());
		Assert.Contains ("android: DisplayTakeOffPage", output.ToString ());
		Run ("send CallBackToGameFromTakeOffIntoUnityApp", "wait 6");
		Assert.Contains ("android: HandleEndOfBackFromTakeOff", output.ToString ());
		PickUps (5);
		// Five pickups give 5 × 10 = 50 and the added-time message; time over then reports that 50
		// to the app.
		Assert.Contains ("android: DisplayingAddedTimeMessage", output.ToString ());
		Assert.Contains ("android: UpdateScore 50", output.ToString ());
		WaitFor (() => !GameData.isGameOn, 40);
		Assert.Contains ("android: OnTimeOver 50", output.ToString ());
		Run ("send CalledRestartGameFromDevice", "wait 2");
		Assert.True (GameData.isGameOn);
	}
}
