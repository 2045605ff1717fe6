/*
 * Test screen with buttons that log a plain event and a parameterised event through
 * AnalyticsManager. Each action is echoed into a scrollable on-screen text log.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsTest : MonoBehaviour {
	private Vector2 logPosition;
	private string log = string.Empty;

	private void Log(string _msg) {
		log += _msg+"\n";
	}

	private void OnGUI() {
		if(GUILayout.Button("Log Test event", GUILayout.Width(200))) {
			AnalyticsManager.LogEvent("TEST");
			Log("TEST logged");
		}
		if(GUILayout.Button("Log Test event With Params", GUILayout.Width(200))) {
			// These values are not numeric, so AnalyticsGameAnalytics would send them as three
			// value-less events, TEST_WITH_PARAMS:test0 through test2.
			Dictionary<string, string> variables = new Dictionary<string, string>();
			variables["test0"] = "testing";
			variables["test1"] = "testing";
			variables["test2"] = "testing";
			AnalyticsManager.LogEventWithParams(
				"TEST_WITH_PARAMS",
				variables);
			Log("TEST logged");
		}

		// The scroll position is stored between frames because the immediate-mode GUI returns the
		// new position on each call.
		logPosition = GUILayout.BeginScrollView(logPosition, GUILayout.Width(500), GUILayout.Height(500));
		GUILayout.TextArea(log);
		GUILayout.EndScrollView();
	}
}
