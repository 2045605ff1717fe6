/*
 * Test screen that initializes ads on Awake and draws one button that shows an interstitial.
 */
using UnityEngine;

public class AdsTest : MonoBehaviour {
	private void Awake() {
		AdsManager.Initialize();
	}
	
	private void OnGUI() {
		// Scales the GUI so a 320-pixel-tall layout fills the screen; a 640-pixel screen gives
		// scale 2.
		float scale = Screen.height / 320.0f;
		GUI.matrix = Matrix4x4.Scale(new Vector3(scale, scale, 1));
		
		if (GUILayout.Button("Show Next Default Interstitial", GUILayout.Width(200))) {
			AdsManager.ShowNextDefaultInterstitial();
		}
	}
}
