// Stand-in for the EasyFont plugin's EasyFontTextMesh: a text mesh that keeps its text and gradient colours.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public string Text = "";
	public Color FontColorTop = Color.white;
	public Color FontColorBottom = Color.white;
}
