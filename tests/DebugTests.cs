using InControl;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class DebugTests
{
	ITestOutputHelper o;
	public DebugTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Trials()
	{
		Game.Start();
		Game.Key(KeyCode.Return);
		Game.Key(KeyCode.DownArrow);
		Game.Key(KeyCode.Return);
		Game.Wait(0.5f);
		Game.Key(KeyCode.Return);
		Game.Wait(3.5f);
		GameManager g = Game.Find<GameManager>();
		PlayerController pc = GameObject.Find("Player1").GetComponent<PlayerController>();
		Game.Wait(9);
		o.WriteLine(Program.Show());
		Input.SetMousePosition(new Vector3(0, 300, 0));
		Game.Wait(0.5f);
		o.WriteLine("arm " + pc.arm.transform.eulerAngles);
		GameObject saw = GameObject.Find("Sawblade1");
		for (int i = 0; i < 600 && saw.activeSelf; i++) {
			Vector2 v = saw.GetComponent<Rigidbody2D>().velocity;
			if (saw.transform.position.x > -5 && saw.transform.position.x < -3 && v.x > 0) {
				Game.Key(KeyCode.Mouse0);
				o.WriteLine("fire at " + saw.transform.position + " shots " + g.numShotsFired[0]);
				Game.Wait(0.5f);
			}
			Engine.Step();
		}
		o.WriteLine("saw dead " + saw.GetComponent<EnemyController>().dead + " errors " + Engine.Errors.Count);
		Game.Wait(2);
		o.WriteLine(Program.Show());
		Input.SetKey(KeyCode.D, true);
		for (int i = 0; i < 5; i++) { Game.Wait(0.5f); o.WriteLine("p1 " + pc.transform.position + " vel " + pc.GetComponent<Rigidbody2D>().velocity+ " fw " + pc.forceWalk); }
		Input.SetKey(KeyCode.D, false);
		Game.Wait(2);
		o.WriteLine(g.guiMode + " p1 " + pc.transform.position + " cam " + g.transform.position + " room " + pc.forceWalk);
		Game.Wait(3);
		o.WriteLine(g.guiMode + " p1 " + pc.transform.position + " cam " + g.transform.position + " forcewalk " + pc.forceWalk + " saw2 " + GameObject.Find("Sawblade2").transform.position);
		foreach (var e in Engine.Errors) o.WriteLine(e.ToString());
	}
}
