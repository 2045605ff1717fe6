using UnityEngine;

/// <summary>
/// Casts the finger (mouse button 0) from the UI camera and dispatches down, moved, up and
/// cancelled to the UIControl whose collider it hits. The static dispatch functions are what a
/// touch on a control amounts to.
/// </summary>
public class InputManager : MonoBehaviour
{
	public class TouchInfo
	{
		public Vector3 collPoint;
		public UIControl uicontrol;
	}

	public class TouchCollision
	{
		public TouchInfo touchInfo = new TouchInfo();

		public TouchCollision(UIControl _control, Vector3 _point)
		{
			touchInfo.uicontrol = _control;
			touchInfo.collPoint = _point;
		}
	}

	public Camera inputCamera;

	UIControl touched;
	float touchDepth;

	void Update()
	{
		Camera cam = inputCamera != null ? inputCamera : Camera.main;
		if(cam == null)
		{
			return;
		}
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit))
			{
				touched = hit.collider.GetComponent<UIControl>();
				if(touched != null)
				{
					touchDepth = hit.distance;
					TouchDown(touched, hit.point);
				}
			}
		}
		else if(touched != null)
		{
			// While held, the finger is followed at the depth where it first hit.
			Vector3 point = ray.GetPoint(touchDepth);
			if(Input.GetMouseButton(0))
			{
				TouchMoved(touched, point);
			}
			else
			{
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit) && hit.collider.GetComponent<UIControl>() == touched)
				{
					TouchUp(touched, hit.point);
				}
				else
				{
					touched.OnTouchCancelled();
				}
				touched = null;
			}
		}
	}

	public static void TouchDown(UIControl _control, Vector3 _point)
	{
		_control.relativeHitPosition = _control.transform.position - _point;
		_control.OnTouchDown(new TouchCollision(_control, _point));
	}

	public static void TouchMoved(UIControl _control, Vector3 _point)
	{
		_control.OnTouchMoved(new TouchCollision(_control, _point));
	}

	public static void TouchUp(UIControl _control, Vector3 _point)
	{
		_control.OnTouchUp(new TouchCollision(_control, _point));
	}
}
