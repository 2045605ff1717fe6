/*
 * Holds a label object a fixed height above a target. Set stores the target and text and places
 * the label at once, and LateUpdate follows the target after each frame's movement.
 */
using UnityEngine;

/// <summary>
/// A name tag that floats above a car.
/// </summary>
public class CarMarker : MonoBehaviour
{
	public Transform target;
	public string label;
	public Color color = Color.white;
	public float height = 2.0f;
	
	public void Set(Transform _target, string _label, Color _color)
	{
		target = _target;
		label = _label;
		color = _color;
		BravoText text = GetComponentInChildren<BravoText>();
		if(text != null)
		{
			text.SetText(_label);
		}
		LateUpdate();
	}
	
	void LateUpdate()
	{
		if(target != null)
		{
			transform.position = target.position + Vector3.up * height;
		}
	}
}
