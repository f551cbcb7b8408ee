// Music, the letterbox, screen shake, player pointers, backgrounds, explosions and hazards, hold buttons and menu items.
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

public class PresentationTests
{
	[Fact]
	public void TheMusicFollowsItsStateStartsBattleTracksAndStops()
	{
		Game.Start();
		AudioManager music = Game.Music;
		Game.Wait(0.1f);
		Assert.Equal("MenuMusic", music.musicSource.clip.name);
		Assert.True(music.musicSource.isPlaying);
		// StartBattleMusic with argument 2 sets state 2 and the clip BattleMusic1.
		music.StartBattleMusic(2);
		Assert.Equal(2, music.musicState);
		Assert.Equal("BattleMusic1", music.musicSource.clip.name);
		// State 3 stops the track, and state 4 plays the victory music.
		music.musicState = 3;
		Game.Wait(0.1f);
		Assert.False(music.musicSource.isPlaying);
		music.musicState = 4;
		Game.Wait(0.1f);
		Assert.Equal("VictoryMusic", music.musicSource.clip.name);
		Assert.True(music.musicSource.isPlaying);
	}

	[Fact]
	public void TheCameraKeepsSixteenByNineInAnyWindow()
	{
		Game.Match(1);
		Camera cam = Camera.main;
		Assert.Equal(new Rect(0, 0, 1, 1), cam.rect);
		// 1280 by 1024 is taller than 16:9, so height = (1280/1024)/(16/9) = 1.25/1.778 =
		// 0.703125, centred at y = (1 - 0.703125)/2, about 0.148.
		Screen.SetResolution(1280, 1024, false);
		Game.Wait(0.1f);
		Assert.Equal(0.703125f, cam.rect.height, 4);
		Assert.Equal((1 - 0.703125f) / 2, cam.rect.y, 4);
		// 2560 by 1080 is wider than 16:9, so width = (16/9)/(2560/1080) = 1.778/2.370 = 0.75, at
		// x = 0.125 and full height.
		Screen.SetResolution(2560, 1080, false);
		Game.Wait(0.1f);
		Assert.Equal(0.75f, cam.rect.width, 4);
		Assert.Equal(0.125f, cam.rect.x, 4);
		Assert.Equal(1, cam.rect.height, 4);

		// A level loaded in a wide window starts pillarboxed
		Scenes.Install();
		// The resolution is set before the scene loads, so the check covers the rect applied at
		// start and not only a change of window.
		Screen.SetResolution(2560, 1080, false);
		Engine.LoadScene(1);
		Assert.Equal(new Rect(0.125f, 0, 0.75f, 1), Camera.main.rect);
	}

	[Fact]
	public void AShakeMovesTheCameraAroundItsCenterForItsDurationThenReturns()
	{
		Game.Match(1);
		ScreenShake shake = Camera.main.GetComponent<ScreenShake>();
		Vector3 center = shake.centerPos;
		// With magnitude 1 for half a second, the offset stays within 1.5 units of the centre;
		// afterwards the camera is back exactly and duration has counted down to 0.
		shake.magnitude = 1;
		shake.duration = 0.5f;
		shake.ShakeStart();
		Game.Wait(0.1f);
		Assert.NotEqual(center, shake.transform.localPosition);
		Assert.True(Vector3.Distance(center, shake.transform.localPosition) <= 1.5f);
		Game.Wait(0.5f);
		Assert.Equal(center, shake.transform.localPosition);
		Assert.Equal(0, shake.duration);
	}

	[Fact]
	public void ANameTagFollowsItsPlayerPointsFromTheEdgeAtOneOffScreenAndRisesOverAFlagCarrier()
	{
		GameManager gMan = Game.Match(2);
		PlayerController robot = Game.Player(1);
		Transform pointer = gMan.playerArrows[0].transform;
		Game.Wait(0.1f);
		// While on screen the pointer sits on the robot's x and y, and 3 units higher when the
		// robot holds a flag.
		Assert.Equal(robot.transform.position.x, pointer.position.x);
		Assert.Equal(robot.transform.position.y, pointer.position.y);

		robot.holdingFlag = true;
		Game.Wait(0.1f);
		Assert.Equal(robot.transform.position.y + 3, pointer.position.y, 3);

		robot.holdingFlag = false;
		// Kinematic keeps the robot at (40, 40) without letting it fall back into view.
		robot.GetComponent<Rigidbody2D>().isKinematic = true;
		robot.transform.position = new Vector3(40, 40, 0);
		Game.Wait(0.1f);
		Vector3 onScreen = Camera.main.WorldToScreenPoint(pointer.position);
		// Off screen, the pointer is held within the screen height plus 2 percent, stays above y
		// 10 and is turned away from zero degrees.
		Assert.InRange(onScreen.y, 0, Screen.height * 1.02f);
		Assert.True(pointer.position.y > 10);
		Assert.NotEqual(0, Mathf.RoundToInt(pointer.eulerAngles.z));
	}

	[Fact]
	public void TheBackgroundsMoveScrollGlowAndFlicker()
	{
		Game.Start(1, 2);
		Transform back = GameObject.Find("Background").transform;
		Transform cloud = GameObject.Find("Cloud").transform;
		SpriteRenderer glow = GameObject.Find("LevelGlow").GetComponent<SpriteRenderer>();
		Material stars = GameObject.Find("ScrollingStars").GetComponent<ScrollingBackgroundController>().animatedMaterial;
		float cloudX = cloud.position.x;
		Game.Wait(1);
		// After one second the background has turned to about 6 degrees, the glow alpha is between
		// 0.5 and 0.99, and the stars' texture has not scrolled along x.
		Assert.InRange(back.eulerAngles.z, 5.9f, 6.2f);
		Assert.True(cloud.position.x > cloudX);
		Assert.InRange(glow.color.a, 0.5f, 0.99f);
		Assert.Equal(0, stars.textureOffsets["_MainTex"].x, 3);

		// Over 120 frames in scene 8 the light must toggle between 6 and 40 times, so it neither
		// holds still nor changes every frame.
		Game.Start(8, 0, new SceneSettings { defaultModeForLevel = 0 });
		SpriteRenderer light = GameObject.Find("FlickerLight").GetComponent<SpriteRenderer>();
		int changes = 0;
		bool was = light.enabled;
		for (int frame = 0; frame < 120; frame++) {
			Game.Wait(Engine.FrameTime);
			changes += light.enabled != was ? 1 : 0;
			was = light.enabled;
		}
		Assert.InRange(changes, 6, 40);

		Game.Start();
		Transform robot = GameObject.Find("BackgroundRobot").transform;
		Transform drift = GameObject.Find("DriftObject").transform;
		float robotX = robot.position.x;
		Vector3 driftStart = drift.position;
		Game.Wait(1);
		// In scene 0 the background robot moves 3 units right in one second, checked to one
		// decimal place.
		Assert.Equal(robotX + 3, robot.position.x, 1);
		Assert.NotEqual(driftStart, drift.position);
	}

	[Fact]
	public void ADeathExplodesIntoGibsThatFlyShrinkAndGo()
	{
		Game.Match(1);
		Game.Player(2).Die();
		GameObject explosion = GameObject.Find("Explosion1(Clone)");
		ExplosionControlScript gibs = explosion.GetComponent<ExplosionControlScript>();
		// The head gib is hidden at 0.1 seconds and shown by 0.4 seconds, flying upward.
		Game.Wait(0.1f);
		Assert.False(gibs.head.activeSelf);
		Game.Wait(0.3f);
		Assert.True(gibs.head.activeSelf);
		Assert.True(gibs.head.GetComponent<Rigidbody2D>().velocity.y > 0);
		Game.Wait(10);
		// After ten more seconds the head has shrunk below a third, and four seconds later the
		// whole explosion is destroyed.
		Assert.True(gibs.head.transform.localScale.x < 0.3333f);
		Game.Wait(4);
		Assert.True(explosion == null);
	}

	[Fact]
	public void TheElectricHazardShocksWithSoundAndAnimationOnContact()
	{
		Game.Match(1);
		ElecShockTrigger hazard = Game.Find<ElecShockTrigger>();
		Game.Player(1).transform.position = hazard.transform.position;
		Game.Wait(0.1f);
		// Contact plays the second source with a clip from largeShockSound and fires the Activate
		// trigger, while the first source stays silent.
		Assert.True(hazard.shockSounds[1].isPlaying);
		Assert.Contains(hazard.shockSounds[1].clip, hazard.largeShockSound);
		Assert.Contains("Activate", hazard.shockAnim.triggers);
		Assert.False(hazard.shockSounds[0].isPlaying);
	}

	[Fact]
	public void HoldButtonsFillWithTheHoldTimerShowThePadsIconsAndTheControllerCount()
	{
		Game.Start(0, 0);
		// With no pads attached, the back button is the radial button whose iconToShow is 3.
		RadialFillButtonController back = Game.Find<MainMenuManager>().GetComponentsInChildren<RadialFillButtonController>().First(b => b.iconToShow == 3);
		Game.Key(KeyCode.Return);
		// Holding Escape for half a second fills the bar to the menu's backButtonTimer and shows
		// the Esc icon, with zero controllers counted.
		Input.SetKey(KeyCode.Escape, true);
		Game.Wait(0.5f);
		Assert.Equal(Game.Menu.backButtonTimer, back.loadingBar.fillAmount);
		Assert.True(back.buttonAnimator.GetBool("EscIcon"));
		Assert.Contains("0 controller(s) detected", Game.Screen);

		// Attaching a device by this name switches the icon and raises the count to 1 within a
		// tenth of a second.
		InputManager.AttachDevice("Sony Computer Entertainment Wireless Controller");
		Game.Wait(0.1f);
		Assert.True(back.buttonAnimator.GetBool("PS_Controller"));
		Assert.Contains("1 controller(s) detected", Game.Screen);
	}

	[Fact]
	public void APauseMenuItemGlowsWhenSelected()
	{
		Game.Match(1, 0);
		Game.Key(KeyCode.Escape);
		Game.Wait(0.5f);
		MenuItem resume = GameObject.Find("MenuItem0").GetComponent<MenuItem>(), exit = GameObject.Find("MenuItem3").GetComponent<MenuItem>();
		// On pause the first item glows and the last is plain; S moves the glow to the last item.
		Assert.Equal("PauseTextGlow", resume.text.fontMaterial.name);
		Assert.Equal("PauseTextBase", exit.text.fontMaterial.name);
		Game.Key(KeyCode.S);
		Assert.Equal("PauseTextBase", resume.text.fontMaterial.name);
		Assert.Equal("PauseTextGlow", exit.text.fontMaterial.name);

		// Escape resumes from any item, and the next pause glows on resume alone
		Game.Key(KeyCode.Escape);
		// The 1.5-second wait lets the resume finish before the next pause.
		Game.Wait(1.5f);
		Game.Key(KeyCode.Escape);
		Game.Wait(0.5f);
		Assert.Equal("PauseTextGlow", resume.text.fontMaterial.name);
		Assert.Equal("PauseTextBase", exit.text.fontMaterial.name);
	}
}
