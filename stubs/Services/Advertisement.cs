// Stand-in for Unity Ads (UnityEngine.Advertisements: Advertisement, ShowOptions, ShowResult; the ad SDK is not
// available here): a video is always ready, and showing one reports Finished to the caller's resultCallback,
// unless a test set nextResult (used for the next video only).
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static ShowResult? nextResult;

		public static bool isReady(string zoneId) { return true; }

		public static void Show(string zoneId, ShowOptions options) {
			ShowResult result = nextResult ?? ShowResult.Finished;
			nextResult = null;
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
