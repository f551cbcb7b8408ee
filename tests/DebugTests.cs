using InControl;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class DebugTests
{
	ITestOutputHelper o;
	public DebugTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Core()
	{
		Scenes.Install();
		InputDevice p1 = InputManager.AttachDevice("Xbox One Controller");
		InputDevice p2 = InputManager.AttachDevice("Xbox One Controller");
		Engine.LoadScene(1);
		Game.Wait(9);
		GameManager g = Game.Find<GameManager>();
		PlayerController a = GameObject.Find("Player1").GetComponent<PlayerController>();
		PlayerController b = GameObject.Find("Player2").GetComponent<PlayerController>();
		o.WriteLine(Program.Show());
		o.WriteLine("a " + a.transform.position + " b " + b.transform.position + " arm " + a.arm.transform.eulerAngles + " mode " + g.gameMode);
		Game.Button(p1, InputControlType.RightTrigger);
		Game.Wait(0.5f);
		o.WriteLine("shots " + g.numShotsFired[0] + " hits " + g.numShotsHitOthers[0] + " b layer " + b.gameObject.layer + " respawn " + g.GetComponent<PlayerRespawner>().respawnEnabled[1]);
		GameObject core = GameObject.Find("PlayerCore(Clone)");
		o.WriteLine("core " + (core != null ? core.transform.position.ToString() : "none"));
		p1.SetLeftStick(1, 0);
		Game.Wait(1.5f);
		p1.SetLeftStick(0, 0);
		o.WriteLine("score " + g.playerScore[0] + " a " + a.transform.position);
		Game.Wait(4);
		Game.Button(p2, InputControlType.Action3);
		Game.Wait(4.5f);
		o.WriteLine("b " + b.transform.position + " enabled " + b.enabled + " layer " + b.gameObject.layer);
		Game.Wait(170);
		o.WriteLine(Program.Show());
		Game.Wait(15);
		o.WriteLine(Program.Show() + " ready " + g.matchEndSequence.readyToQuit);
		Game.Button(p1, InputControlType.Action1, 1.5f);
		Game.Wait(1);
		o.WriteLine(Program.Show());
		foreach (var e in Engine.Errors) o.WriteLine(e.ToString());
	}
}
