using InControl;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class DebugTests
{
	ITestOutputHelper o;
	public DebugTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Join()
	{
		Game.Start();
		InputDevice p1 = InputManager.AttachDevice("PlayStation 4 Controller");
		InputDevice p2 = InputManager.AttachDevice("Xbox One Controller");
		Engine.Step();
		Game.Button(p1, InputControlType.Action1);
		Game.Wait(0.5f);
		Game.Button(p1, InputControlType.Action1);
		Game.Wait(0.5f);
		MainMenuManager m = Game.Find<MainMenuManager>();
		Game.Button(p1, InputControlType.Action1);
		Game.Button(p2, InputControlType.Action1);
		Game.Stick(p2, 1, 0);
		Game.Button(p1, InputControlType.Action1);
		Game.Button(p2, InputControlType.Action1);
		Game.Wait(3);
		o.WriteLine(Program.Show());
		PlayerController pc = GameObject.Find("Player1").GetComponent<PlayerController>();
		o.WriteLine("p1 enabled " + pc.enabled + " pos " + pc.transform.position + " body " + pc.body.activeSelf);
		Game.Key(KeyCode.Return, 1.2f);
		Game.Wait(1);
		o.WriteLine(Program.Show());
		Game.Key(KeyCode.DownArrow);
		Game.Key(KeyCode.DownArrow);
		Game.Key(KeyCode.DownArrow);
		Game.Key(KeyCode.Return);
		Game.Wait(1);
		o.WriteLine(Program.Show());
		Game.Key(KeyCode.Return, 1.2f);
		o.WriteLine(m.guiMode);
		Game.Wait(4);
		o.WriteLine(Program.Show());
		Game.Wait(10);
		o.WriteLine(Program.Show());
		GameManager g = Game.Find<GameManager>();
		o.WriteLine("mode " + g.gameMode + " time " + g.currentTime + " playing " + string.Join(",", g.playerPlaying));
	}
}
