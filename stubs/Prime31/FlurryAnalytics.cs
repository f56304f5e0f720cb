// Stand-in for the Prime31 Flurry analytics plug-in and its server (not Prime31's code): each call is logged, nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static void startSession(string apiKey, bool enableCrashReporting)
		{
			Debug.Log("FlurryAnalytics.startSession(" + apiKey + ", " + enableCrashReporting + ")");
		}

		public static void logEvent(string eventName, bool isTimed = false)
		{
			logEvent(eventName, new Dictionary<string, string>(), isTimed);
		}

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
		{
			Debug.Log("FlurryAnalytics.logEvent(" + eventName + ", {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}, " + isTimed + ")");
		}
	}
}
