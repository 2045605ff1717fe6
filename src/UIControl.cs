using UnityEngine;

/// <summary>
/// Base of every touchable UI element: InputManager hands it the touches that hit its collider.
/// </summary>
public class UIControl : MonoBehaviour
{
	/// <summary>
	/// Offset from the touch point to the control's position when the touch began.
	/// </summary>
	[HideInInspector]
	public Vector3 relativeHitPosition;

	public virtual void OnTouchDown(InputManager.TouchCollision _collisionInfo)
	{
	}

	public virtual void OnTouchMoved(InputManager.TouchCollision _collisionInfo)
	{
	}

	public virtual void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{
	}

	public virtual void OnTouchCancelled()
	{
	}
}
