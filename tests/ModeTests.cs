// The versus modes and the end of a match.
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;

public class ModeTests
{
	/// <summary>
	/// Polls once a second for up to 30 seconds until the end sequence is ready to quit, so a slow
	/// ending fails the assert instead of hanging.
	/// </summary>
	static void WaitForEnd(GameManager gMan)
	{
		for (int i = 0; i < 30 && !gMan.matchEndSequence.readyToQuit; i++) {
			Game.Wait(1);
		}
		Assert.True(gMan.matchEndSequence.readyToQuit);
	}

	[Fact]
	public void CoreCollectorDropsACoreForAKillCountsItAndAtTimeUpTheMostCoresPlusKillsWins()
	{
		// In mode 1, one shot from player 1 makes a core drop with coreOwner 1.
		GameManager gMan = Game.Match(1);
		Game.Button(1, InputControlType.RightTrigger);
		Game.Wait(0.5f);
		GameObject core = GameObject.Find("PlayerCore(Clone)");
		Assert.Equal(1, core.GetComponent<PowerupAndPickupController>().coreOwner);
		// Running right for 1.5 seconds collects the core, which scores one for player 1.
		Game.Pads[0].SetLeftStick(1, 0);
		Game.Wait(1.5f);
		Game.Pads[0].SetLeftStick(0, 0);
		Assert.Equal(1, gMan.playerScore[0]);
		Assert.Contains("2:5", string.Join(" ", Game.Screen));

		// Setting the clock to one second forces time-up. After 1.2 seconds the clock reads 0:00,
		// the match is over and the music state is 3.
		gMan.currentTime = 1;
		Game.Wait(1.2f);
		Assert.Equal("0:00", gMan.clockObject.text);
		Assert.Equal("MatchOver", gMan.guiMode);
		Assert.Equal(3, Game.Music.musicState);
		WaitForEnd(gMan);
		MatchEndSequenceController end = gMan.matchEndSequence;
		// winningPlayer is zero-based: player one's single core plus single kill beats everyone
		// else's zero.
		Assert.Equal(0, end.winningPlayer);
		Assert.False(end.tieGame);
		Assert.Equal(new[] { 1, 0, 0, 0 }, end.numCoresCollected);
		Assert.Equal("1", end.numFrags[0].text);
		Assert.Equal("PLAYER ONE WINS", end.winnerGraphic.GetComponent<TMPro.TextMeshPro>().text);
		Assert.Equal(4, Game.Music.musicState);
		Assert.Equal("VictoryMusic", Game.Music.musicSource.clip.name);
	}

	[Fact]
	public void CoreCollectorWithEqualScoresAtTimeUpIsATie()
	{
		GameManager gMan = Game.Match(1);
		// No one scores before time-up, so all totals are equal and the end sequence declares a
		// tie.
		gMan.currentTime = 0.5f;
		WaitForEnd(gMan);
		Assert.True(gMan.matchEndSequence.tieGame);
		Assert.Equal("TIE GAME", gMan.matchEndSequence.winnerGraphic.GetComponent<TMPro.TextMeshPro>().text);
	}

	[Fact]
	public void TheEndOfAMatchShowsTheStatsAndAHeldConfirmGoesBackToTheMenusMatchSettings()
	{
		// The join order differs from JoinTwo: both pads join first, then pad 1 picks, and pad 2
		// moves one robot right before picking.
		Game.Start(0, 2);
		Game.Button(1, InputControlType.Action1);
		Game.Button(1, InputControlType.Action1);
		Game.Button(1, InputControlType.Action1);
		Game.Button(2, InputControlType.Action1);
		Game.Button(1, InputControlType.Action1);
		Game.Stick(2, 1, 0);
		Game.Button(2, InputControlType.Action1);
		Game.Wait(3);
		Game.Key(Return, 1.2f);
		// On match settings, down and one right set bounces to 10. Two downs and a confirm then
		// reach level select, and the held confirm picks the level.
		Game.Keys(DownArrow, RightArrow, DownArrow, DownArrow, Return);
		Game.Key(Return, 1.2f);
		Game.Wait(12.5f);
		GameManager gMan = Game.Manager;
		Assert.Equal("InGame", gMan.guiMode);
		Assert.StartsWith("1:5", gMan.clockObject.text);
		Game.Button(1, InputControlType.RightTrigger);
		gMan.currentTime = 0.5f;
		WaitForEnd(gMan);
		Assert.Equal("1", gMan.matchEndSequence.shotsFiredText[0].text);
		Assert.Equal("1", gMan.matchEndSequence.enemyHitsText[0].text);
		Game.Wait(1);
		// A 0.5-second hold of confirm is too short to leave. A 1.2-second hold returns to scene 0
		// on match settings, keeping the bounce count and the joined pads.
		Game.Button(1, InputControlType.Action1, 0.5f);
		Assert.Equal(1, Application.loadedLevel);
		Game.Button(1, InputControlType.Action1, 1.2f);
		Game.Wait(0.5f);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal("MatchSettings", Game.Menu.guiMode);
		Assert.Equal(10, Game.Menu.selectedBounces);
		Assert.Equal(new[] { true, true, false, false }, Game.Menu.playerHasJoined);
	}

	[Fact]
	public void FlagRallyTakesTheFlagDropsItOnDeathResetsItInTheDeathZoneAndScoresAtTheActiveGoal()
	{
		GameManager gMan = Game.Match(2);
		PlayerController runner = Game.Player(1);
		GameObject flag = gMan.flag;
		// start records the flag's spawn position for the reset check below.
		Vector3 start = flag.transform.position;
		// The runner is placed left of the flag and walked right into it; heldByPlayer is
		// one-based, so 1 means player 1.
		runner.transform.position = new Vector3(-3, -5, 0);
		Game.Pads[0].SetLeftStick(1, 0);
		Game.Wait(0.5f);
		Game.Pads[0].SetLeftStick(0, 0);
		Assert.Equal(1, gMan.heldByPlayer);
		Assert.Same(runner.transform, flag.transform.parent);
		Assert.True(runner.holdingFlag);

		runner.Die();
		Game.Wait(0.2f);
		Assert.Equal(0, gMan.heldByPlayer);
		Assert.Null(flag.transform.parent);
		// Moving the dropped flag into the death zone sends it back to its start x within half a
		// second.
		flag.transform.position = new Vector3(26, -14, 0);
		Game.Wait(0.5f);
		Assert.Equal(start.x, flag.transform.position.x);

		PlayerController other = Game.Player(2);
		// Player 2 is placed 1.2 units left of the flag, close enough to take it within 0.3
		// seconds.
		other.transform.position = flag.transform.position + new Vector3(-1.2f, 0, 0);
		Game.Wait(0.3f);
		Assert.Equal(2, gMan.heldByPlayer);
		// Only the active goal's collider is enabled. Scoring there moves the active goal
		// elsewhere and shows 1 out of 5.
		int goal = gMan.activeGoal;
		Assert.True(gMan.flagGoals[goal].GetComponent<CircleCollider2D>().enabled);
		other.transform.position = gMan.flagGoals[goal].transform.position;
		Game.Wait(0.2f);
		Assert.Equal(1, gMan.playerScore[1]);
		Assert.NotEqual(goal, gMan.activeGoal);
		Assert.Contains("1/5", Game.Screen);

		// With the score raised to 4, the next capture is the fifth and reaches the limit;
		// winningPlayer 1 is the zero-based index of player 2.
		gMan.playerScore[1] = 4;
		other.transform.position = gMan.flagGoals[gMan.activeGoal].transform.position;
		Game.Wait(0.2f);
		Assert.Equal("MatchOver", gMan.guiMode);
		WaitForEnd(gMan);
		Assert.Equal(1, gMan.matchEndSequence.winningPlayer);
	}

	[Fact]
	public void ZoneControlGivesAPlayerAloneInTheZoneAPointEverySixSecondsUpToTheLimit()
	{
		GameManager gMan = Game.Match(3);
		ControlZoneController zone = gMan.controlZone.GetComponent<ControlZoneController>();
		PlayerController holder = Game.Player(1);
		// Player 1, alone in the zone, holds it after a second, which sets the glow to half alpha;
		// after 6.1 seconds in all it has one point.
		holder.transform.position = gMan.controlZone.transform.position;
		Game.Wait(1);
		Assert.Equal(1, gMan.heldByPlayer);
		Assert.Equal(0.5f, zone.ControlZoneGlow.GetComponent<SpriteRenderer>().color.a);
		Game.Wait(5.1f);
		Assert.Equal(1, gMan.playerScore[0]);

		// Leaving the zone clears the holder. With the score set to 4, one more six-second hold
		// reaches the limit and ends the match for player 1.
		holder.transform.position = new Vector3(-20, -13, 0);
		Game.Wait(0.2f);
		Assert.Equal(0, gMan.heldByPlayer);
		gMan.playerScore[0] = 4;
		holder.transform.position = gMan.controlZone.transform.position;
		Game.Wait(6.2f);
		Assert.Equal("MatchOver", gMan.guiMode);
		Game.Wait(3);
		Assert.Equal(0, gMan.matchEndSequence.winningPlayer);
	}
}
