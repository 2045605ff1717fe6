/*
 * A lazily created shared instance draws debug markers as line segments through Debug.DrawLine: a
 * point as three crossed axis-aligned segments, a vector as one segment from its origin.
 */
using UnityEngine;

/// <summary>
/// Debug lines for development builds, drawn through Debug.DrawLine.
/// </summary>
public class DebugDrawer
{
	static DebugDrawer instance;
	public float pointSize = 0.25f;
	
	public static DebugDrawer Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new DebugDrawer();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Each segment spans 2 × pointSize, 0.5 units by default.
	/// </summary>
	public void DrawPoint(Vector3 _position, Color _color)
	{
		Debug.DrawLine(_position - Vector3.right * pointSize, _position + Vector3.right * pointSize, _color);
		Debug.DrawLine(_position - Vector3.up * pointSize, _position + Vector3.up * pointSize, _color);
		Debug.DrawLine(_position - Vector3.forward * pointSize, _position + Vector3.forward * pointSize, _color);
	}
	
	public void DrawVector(Vector3 _origin, Vector3 _vector, Color _color)
	{
		Debug.DrawLine(_origin, _origin + _vector, _color);
	}
}
