using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchSP : GameTest
{
	readonly ITestOutputHelper o;
	public ScratchSP(ITestOutputHelper o) { this.o = o; }
	VehicleParent V { get { return GameHost.Car().GetComponent<VehicleParent>(); } }
	void P(string s) { var v = V; o.WriteLine(s + " pos=" + v.transform.position + " vel=" + v.rigidbody.velocity + " g=" + v.oneGrounded + " crash=" + v.crashing + " temp=" + v.tempScore + " score=" + v.score + " air=" + v.airDistance + "/" + v.airHeight + " fuel=" + v.fuel + " dmg=" + v.damage + " t=" + v.survivalTime+ " up="+v.transform.up+" chain="+v.boostChain); }
	[Theory, InlineData(0), InlineData(1)]
	public void S1(int roll)
	{
		Run("send Controller ModeSelect", "send Controller MapSelect", "send Controller VehicleSelect", "send Controller StartGame", "wait 1");
		P("start");
		Run("axis Gas 1");
		for (int i = 0; i < 200; i++) { Run("wait 0.05"); if (V.transform.position.z > 90 && V.transform.position.z < 150) P("t"); if (V.transform.position.z > 108) Run("axis Roll " + roll); }
		o.WriteLine(GameHost.Show());
	}
}
