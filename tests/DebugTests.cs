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
		GameManager gMan = Game.Match(1, 2, new SceneSettings { afterYouMod = true });
		gMan.friendlyFire = false;
		Game.Wait(1.1f);
		int turn = gMan.whoCanFire;
		int other = 3 - turn;
		o.WriteLine("turn " + turn);
		Game.Button(other, InputControlType.RightTrigger);
		o.WriteLine("shots " + string.Join(",", gMan.numShotsFired) + " who " + gMan.whoCanFire);
		Game.Button(turn, InputControlType.RightTrigger);
		o.WriteLine("shots " + string.Join(",", gMan.numShotsFired) + " who " + gMan.whoCanFire + " " + Game.Player(turn).fireButton);
	}
}
