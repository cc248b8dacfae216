using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class RoundTests : GameTest
{
	readonly ITestOutputHelper o;
	public RoundTests(ITestOutputHelper o) { this.o = o; }
	object F(object x, string n) { return x.GetType().GetField(n, BindingFlags.Instance|BindingFlags.NonPublic|BindingFlags.Public).GetValue(x); }
	[Fact]
	public void Scratch()
	{
		Login("Bob");
		Run("wait 1", "send Photon NewGame", "wait 1");
		var c = ControlScript.Instance;
		o.WriteLine("vehicle=" + F(c, "vehicle") + " newVehicle=" + F(c, "newVehicle") + " noMenu=" + c.noMenu + " vi=" + F(c,"vehicleIndex") + " target=" + ControlScript.camScript.target);
		o.WriteLine(Log);
	}
}
