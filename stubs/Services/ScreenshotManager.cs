// Stand-in for the ScreenshotManager plugin (not available here): Save is a coroutine that waits a frame and
// reports the picture it would save to the device's album; no image is written.
using System.Collections;
using UnityEngine;

public static class ScreenshotManager {
	public static IEnumerator Save(string fileName, string albumName, bool callback) {
		yield return null;
		Debug.Log("screenshot " + albumName + "/" + fileName);
	}
}
