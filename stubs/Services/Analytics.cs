// Stand-in for the Google Universal Analytics plugin (Analytics.gua; not available here): prints each event hit
// to standard output as "event <category> / <action> / <label>[ / <value>]".
using System;

public static class Analytics {
	public static readonly Tracker gua = new Tracker();

	public class Tracker {
		public void sendEventHit(string category, string action, string label = null, int value = -1) {
			Console.WriteLine("event " + category + " / " + action + " / " + label + (value >= 0 ? " / " + value : ""));
		}
	}
}
