using System.Linq;
using InControl;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class DebugTests
{
	ITestOutputHelper o;
	public DebugTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Dbg()
	{
		GameManager gMan = Game.Match(1);
		Game.Pads[0].SetRightStick(0, 1);
		Game.Wait(0.1f);
		Game.Button(1, InputControlType.RightTrigger);
		BulletController bullet = gMan.bulletPool.First(b => b.activeSelf).GetComponent<BulletController>();
		for (int i = 0; i < 60; i++) {
			o.WriteLine(i + " " + bullet.transform.position + " v " + bullet.GetComponent<Rigidbody2D>().velocity + " b " + bullet.bounceNum + " wall " + bullet.hasHitWall + " p1 " + Game.Player(1).transform.position + " layer " + Game.Player(1).gameObject.layer);
			Engine.Step();
		}
	}
}
