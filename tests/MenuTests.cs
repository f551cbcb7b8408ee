// The main menu's jobs, driven by keys and pads from scene 0.
using InControl;
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;

public class MenuTests
{
	// From the title to the player join screen with two pads, both robots picked (1 and 3) and beamed in.
	static void JoinTwo()
	{
		// Pad 1 drives the menus: its first two confirms pass the title and the main menu's first
		// item, and the assert shows they reach the join screen once two pads are present.
		Game.Start(0, 2);
		Game.Button(1, InputControlType.Action1);
		Game.Button(1, InputControlType.Action1);
		Assert.Equal("PlayerJoin", Game.Menu.guiMode);
		// Each pad's first confirm joins it; pad 2 then steps one robot right before picking, so
		// the two picks differ.
		Game.Button(1, InputControlType.Action1);
		Game.Button(2, InputControlType.Action1);
		Game.Stick(2, 1, 0);
		Game.Button(1, InputControlType.Action1);
		Game.Button(2, InputControlType.Action1);
		// The three-second wait covers the beam-in; the tests that call this rely on the robots
		// being enabled and movable afterwards.
		Game.Wait(3);
	}

	[Fact]
	public void TitleAndMainMenuMoveAmongTheChoicesRefuseVersusWithOnePadAndQuit()
	{
		Game.Start(0, 1);
		Assert.Contains("PRESS START", Game.Screen);
		Game.Key(Return);
		Assert.Equal("MainMenu", Game.Menu.guiMode);
		// With one pad the versus item is drawn grey, and the confirm below leaves the menu on
		// MainMenu instead of opening the join screen.
		Assert.Equal(Color.grey, Game.Menu.versusText.color);
		Game.Key(Return);
		Assert.Equal("MainMenu", Game.Menu.guiMode);
		// Four downs stop on the last item rather than wrapping, so the up highlights options. The
		// asserts read menuTextBase as the highlighted item's material, as the quit check does
		// after three presses of S from the top.
		Game.Keys(DownArrow, DownArrow, DownArrow, DownArrow, UpArrow);
		Assert.Same(Game.Menu.menuTextBase, Game.Menu.optionsText.fontMaterial);
		Game.Key(Escape);
		Assert.Equal("Title", Game.Menu.guiMode);
		Game.Keys(Return, S, S, S);
		Assert.Same(Game.Menu.menuTextBase, Game.Menu.quitText.fontMaterial);
		// quitRequested stays false until the confirm on quit, so the flag comes from that press
		// and not from reaching the item.
		Assert.False(Application.quitRequested);
		Game.Key(Return);
		Assert.True(Application.quitRequested);

		// With a fifth pad plugged in, the menu still takes a confirm
		Game.Start(0, 5);
		Game.Key(Return);
		Assert.Equal("MainMenu", Game.Menu.guiMode);
	}

	[Fact]
	public void OptionsSetTheVolumesInDecibelsTheResolutionAndShowTheCredits()
	{
		Game.Start();
		// Options is the third main-menu item, two downs below versus.
		Game.Keys(Return, DownArrow, DownArrow, Return);
		Assert.Equal("OptionsScreen", Game.Menu.guiMode);
		// Three presses give 7 and one press on the next row gives 9, so each press moves a volume
		// one step. The asserted mixer values fit 2 dB per step below 10: 7 gives -6 and 9 gives
		// -2.
		Game.Keys(LeftArrow, LeftArrow, LeftArrow);
		Assert.Equal(7, Game.Saved.musicVolume);
		Assert.True(Game.Music.mixer.GetFloat("MusicVolume", out float music));
		Assert.Equal(-6f, music);
		Game.Keys(DownArrow, LeftArrow);
		Assert.Equal(9, Game.Saved.sfxVolume);
		Game.Music.mixer.GetFloat("SFXVolume", out float sfx);
		Assert.Equal(-2f, sfx);
		// Eight lefts from 7 end at 0, so the volume stops there; 0 goes to the mixer as -80 dB
		// rather than following the 2 dB steps.
		Game.Keys(UpArrow, LeftArrow, LeftArrow, LeftArrow, LeftArrow, LeftArrow, LeftArrow, LeftArrow, LeftArrow);
		Assert.Equal(0, Game.Saved.musicVolume);
		Game.Music.mixer.GetFloat("MusicVolume", out music);
		Assert.Equal(-80f, music);
		// The resolution row is two below music. Right moves to the next listed size, and the row
		// below it applies the choice.
		Game.Keys(DownArrow, DownArrow, RightArrow, DownArrow, Return);
		Assert.Equal(2560, Screen.width);
		Assert.Contains("2560 x 1440", Game.Screen);
		Game.Keys(DownArrow, Return);
		Assert.Equal("Credits", Game.Menu.guiMode);
		// Escape acts only when held: a 1.1-second hold leaves credits and later the options
		// screen, while a 0.5-second hold changes nothing.
		Game.Key(Escape, 1.1f);
		Assert.Equal("OptionsScreen", Game.Menu.guiMode);
		Game.Key(Escape, 0.5f);
		Assert.Equal("OptionsScreen", Game.Menu.guiMode);
		Game.Key(Escape, 1.1f);
		Assert.Equal("MainMenu", Game.Menu.guiMode);
	}

	[Fact]
	public void ConfirmingAResolutionSetsTheSizeShownWhereTheScreenListsSizesMoreThanOnce()
	{
		Game.Start();
		// Left on the resolution row moves to the previous listed size. The applied width and
		// height must match the shown label even when the size list repeats entries.
		Game.Keys(Return, DownArrow, DownArrow, Return, DownArrow, DownArrow, LeftArrow);
		Assert.Contains("1600 x 900", Game.Screen);
		Game.Keys(DownArrow, Return);
		Assert.Equal(1600, Screen.width);
		Assert.Equal(900, Screen.height);
	}

	[Fact]
	public void ATrialLevelFillsTheSavedDataStartsTheBattleMusicAndLoadsItsScene()
	{
		Game.Start();
		// Trials is the item between versus and options.
		Game.Keys(Return, DownArrow, Return);
		Assert.Equal("TrialsMenu", Game.Menu.guiMode);
		// The second trial entry saves one joined player, five lives, a bounce limit of 3 and
		// level 102, and sets the music state to 2 at once.
		Game.Keys(DownArrow, Return);
		SavedMatchData saved = Game.Saved;
		Assert.Equal(0, saved.gameMode);
		Assert.Equal(5, saved.lives);
		Assert.Equal(3, saved.bulletBounceLimit);
		Assert.Equal(102, saved.matchSelectedLevel);
		Assert.Equal(new[] { true, false, false, false }, saved.playerHasJoined);
		Assert.Equal(2, Game.Music.musicState);
		// The scene loads only after a delay; 3.5 seconds is enough for scene 9 and its battle
		// track.
		Game.Wait(3.5f);
		Assert.Equal(9, Application.loadedLevel);
		Assert.Equal("BattleMusic0", Game.Music.musicSource.clip.name);
	}

	[Fact]
	public void PadsJoinPickFreeRobotsBeamInUnpickLeaveAndGoOnToMatchSettings()
	{
		JoinTwo();
		SavedMatchData saved = Game.Saved;
		// playerCharacter is indexed by pad order and holds the picks made in JoinTwo.
		Assert.Equal(new[] { 1, 3, 0, 0 }, saved.playerCharacter);
		Assert.Contains("READY!", Game.Screen);
		PlayerController robot = Game.Player(1);
		Assert.True(robot.enabled);
		Assert.True(robot.body.activeSelf);
		Assert.Equal(2, Game.Player(2).chosenCharacter);

		// Beamed in, a robot fires up at the join screen's ceiling and runs to the wall at its end, still on the floor
		Game.Pads[0].SetRightStick(0, 1);
		Game.Wait(0.1f);
		Game.Button(1, InputControlType.RightTrigger);
		Assert.Equal(1, Game.Manager.numShotsFired[0]);
		Game.Pads[0].SetRightStick(0, 0);
		Game.Pads[0].SetLeftStick(-1, 0);
		Game.Wait(4);
		Game.Pads[0].SetLeftStick(0, 0);
		// After four seconds of running left the robot's height is still between -9 and -7, so the
		// floor holds it.
		Assert.InRange(robot.transform.position.y, -9f, -7f);

		// A robot another player has picked can't be picked
		Game.Button(2, InputControlType.Action2);
		Assert.Equal(0, saved.playerCharacter[1]);
		// Two steps left bring pad 2 onto pad 1's robot; the confirm is refused and the character
		// stays 0.
		Game.Stick(2, -1, 0);
		Game.Stick(2, -1, 0);
		Game.Button(2, InputControlType.Action1);
		Assert.Equal(0, saved.playerCharacter[1]);
		// A second back leaves the game and drops the total to one player; a held confirm then
		// keeps the join screen.
		Game.Button(2, InputControlType.Action2);
		Assert.False(Game.Menu.playerHasJoined[1]);
		Assert.Equal(1, Game.Menu.totalPlayers);
		Game.Key(Return, 1.2f);
		Assert.Equal("PlayerJoin", Game.Menu.guiMode);

		// Pad 2 rejoins and picks again; after the beam-in wait the held confirm goes on to match
		// settings.
		Game.Button(2, InputControlType.Action1);
		Game.Button(2, InputControlType.Action1);
		Game.Wait(3);
		Game.Key(Return, 1.2f);
		Assert.Equal("MatchSettings", Game.Menu.guiMode);
	}

	[Fact]
	public void MatchSettingsModificationsAndLevelSelectFillTheSavedDataAndLoadTheLevel()
	{
		JoinTwo();
		Game.Key(Return, 1.2f);
		// Two rights on the mode row reach Flag Rally, which is saved below as mode 2.
		Game.Keys(RightArrow, RightArrow);
		Assert.Contains("FLAG RALLY", Game.Screen);
		// Three rights on the bounce row reach the top bounce setting, which is saved as 20.
		Game.Keys(DownArrow, RightArrow, RightArrow, RightArrow);
		Assert.Contains("MAXIMUM! (x20)", Game.Screen);
		Game.Keys(DownArrow, Return);
		Assert.Equal("ModMenu", Game.Menu.guiMode);
		// Right steps the highlighted mod's state; only the first four states are checked.
		Game.Keys(RightArrow, DownArrow, DownArrow, RightArrow, DownArrow, RightArrow);
		Assert.Equal(new[] { 1, 0, 1, 0 }, Game.Menu.modOptions.GetRange(0, 4).ConvertAll(mod => mod.currentModState));
		Game.Key(Escape, 1.1f);
		// After leaving the mod menu the highlight is still on its row, so one down reaches level
		// select.
		Game.Keys(DownArrow, Return);
		Assert.Equal("LevelSelect", Game.Menu.guiMode);
		Game.Keys(RightArrow, RightArrow);
		Assert.Contains("VENUSIAN / PLATFORM", Program.Show());
		Game.Key(Return, 1.2f);
		SavedMatchData saved = Game.Saved;
		Assert.Equal(2, saved.gameMode);
		Assert.Equal(20, saved.bulletBounceLimit);
		Assert.Equal(3, saved.matchSelectedLevel);
		Assert.False(saved.friendlyFire);
		Assert.False(saved.powerupsEnabled);
		Assert.False(saved.timeLimitEnabled);
		Assert.Equal(15, saved.scoreLimit);
		Assert.Equal(new[] { true, true, false, false }, saved.playerHasJoined);
		// After the load, the GameManager carries the saved mode, bounce limit and toggles, and
		// pooled bullets take the bounce limit.
		Game.Wait(3.5f);
		Assert.Equal(3, Application.loadedLevel);
		GameManager gMan = Game.Manager;
		Assert.Equal(2, gMan.gameMode);
		Assert.Equal(20, gMan.bulletBounceLimit);
		Assert.False(gMan.friendlyFire);
		Assert.False(gMan.powerupsEnabled);
		Assert.Equal(20, gMan.bulletPool[0].GetComponent<BulletController>().bounceLimit);
	}

	[Fact]
	public void APermanentPowerupLocksTheOthersPermanentStateAndPowerupsOffDisablesTheTypes()
	{
		JoinTwo();
		Game.Key(Return, 1.2f);
		// Two downs and a confirm open the mod menu. Three downs reach mod 3, two rights set it to
		// 2, and mod 4 on the next row then sits at 1 and is locked.
		Game.Keys(DownArrow, DownArrow, Return, DownArrow, DownArrow, DownArrow, RightArrow, RightArrow, DownArrow, RightArrow, RightArrow);
		Assert.Equal(2, Game.Menu.modOptions[3].currentModState);
		Assert.Equal(1, Game.Menu.modOptions[4].currentModState);
		Assert.True(Game.Menu.modOptions[4].stateLocked);
		// Stepping mod 1, then mod 3 again, disables mod 4 while its state stays 1.
		Game.Keys(UpArrow, UpArrow, RightArrow, DownArrow, DownArrow, RightArrow);
		Assert.True(Game.Menu.modOptions[4].modDisabled);
		Assert.Equal(1, Game.Menu.modOptions[4].currentModState);
	}
}
