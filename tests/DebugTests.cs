using InControl;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class DebugTests
{
	ITestOutputHelper o;
	public DebugTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Flag()
	{
		Scenes.Install(new SceneSettings { defaultModeForLevel = 2 });
		InputDevice p1 = InputManager.AttachDevice("Xbox One Controller");
		InputDevice p2 = InputManager.AttachDevice("Xbox One Controller");
		Engine.LoadScene(1);
		Game.Wait(9);
		GameManager g = Game.Find<GameManager>();
		PlayerController a = GameObject.Find("Player1").GetComponent<PlayerController>();
		GameObject flag = GameObject.Find("Flag");
		o.WriteLine(Program.Show() + " flag " + flag.transform.position + " goal " + g.activeGoal);
		p1.SetLeftStick(1, 0);
		while (a.transform.position.x < -10) Engine.Step();
		p1.SetLeftStick(0, 0);
		Game.Wait(0.5f);
		p1.SetButton(InputControlType.Action1, true);
		for (int i = 0; i < 60; i++) {
			Engine.Step();
			p1.SetButton(InputControlType.Action1, i < 24 || (i > 25 && i < 50));
			if (i == 40) p1.SetLeftStick(1, 0);
			if (i > 20 && i < 30 || i % 4 == 0) o.WriteLine(i + " jp " + a.jumpButtonPressed + " a " + a.transform.position + " v " + a.GetComponent<Rigidbody2D>().velocity + " held " + g.heldByPlayer);
		}
		p1.SetButton(InputControlType.Action1, false);
		Game.Wait(0.6f);
		p1.SetLeftStick(0, 0);
		Game.Wait(1);
		o.WriteLine("a " + a.transform.position + " held " + g.heldByPlayer + " flag " + flag.transform.position + " goal " + g.activeGoal + " first " + g.firstFlagGrabDone);
		GameObject goal = g.flagGoals[g.activeGoal];
		o.WriteLine("goal at " + goal.transform.position + " enabled " + goal.GetComponent<CircleCollider2D>().enabled);
		a.transform.position = goal.transform.position;
		Game.Wait(0.5f);
		o.WriteLine("score " + g.playerScore[0] + " goal " + g.activeGoal + Program.Show());
		GameObject.Find("Player2").GetComponent<PlayerController>().holdingFlag = false;
		a.Die();
		Game.Wait(0.5f);
		o.WriteLine("held " + g.heldByPlayer + " flag " + flag.transform.position + " parent " + flag.transform.parent);
		foreach (var e in Engine.Errors) o.WriteLine(e.ToString());
	}
}
