using UnityEngine;

/// <summary>
/// The prefabs the scripts load, built as code; the host calls Register after Engine.Reset.
/// </summary>
public static class Views {
	public static void Register() {
		UIViews.Register();
		RaceViews.Register();
	}
}
