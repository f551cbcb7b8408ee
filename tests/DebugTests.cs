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
		gMan.friendlyFire = false;
		PlayerController guard = Game.Player(2);
		InputDevice pad = Game.Pads[1];
		pad.SetRightStick(-1, 0);
		pad.SetButton(InputControlType.RightBumper, true);
		Game.Wait(0.5f);
		Game.Button(1, InputControlType.RightTrigger);
		Game.Wait(0.5f);
		pad.SetButton(InputControlType.RightBumper, false);
		Game.Wait(3.1f);
		pad.SetButton(InputControlType.RightBumper, true);
		for (int shot = 0; shot < 4; shot++) {
			Game.Button(1, InputControlType.RightTrigger);
			for (int i = 0; i < 120; i++) {
				int h = (int)guard.shieldHealth; int l = guard.gameObject.layer;
				Engine.Step();
				if (h != (int)guard.shieldHealth || l != guard.gameObject.layer) o.WriteLine(shot + " frame " + i + " health " + guard.shieldHealth + " layer " + guard.gameObject.layer + " bullets " + string.Join(",", gMan.bulletPool.Where(b => b.activeSelf).Select(b => b.transform.position.ToString() + b.GetComponent<Rigidbody2D>().velocity)));
			}
		}
	}
}
