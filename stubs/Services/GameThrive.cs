// Stand-in for the GameThrive push-notification SDK (not available here): keeps the tags sent and the handler
// given to Init; Notify (the host's `notify` command and tests) delivers a notification to that handler.
using System.Collections.Generic;

public static class GameThrive {
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public static NotificationReceived handler;
	static Dictionary<string, string> tags;
	public static Dictionary<string, string> Tags { get { return tags ?? (tags = new Dictionary<string, string>()); } }

	public static void Init(string appId, string googleProjectNumber, NotificationReceived handler) {
		GameThrive.handler = handler;
	}

	public static void SendTag(string key, string value) { Tags[key] = value; }

	// The notification is dropped when no handler is registered.
	public static void Notify(string message) {
		if (handler == null) return;
		handler(message, new Dictionary<string, object>(), true);
	}
}
