using UnityEngine;

/// <summary>
/// Chase camera: eases toward a spot behind and above its target, looks at it, and widens the
/// field of view with the target's speed.
/// </summary>
public class RaceCamera : MonoBehaviour
{
	public Transform target;
	public float distance = 6.0f;
	public float height = 3.0f;
	public float lookHeight = 1.0f;
	public float positionSpeed = 4.0f;
	public float rotationSpeed = 6.0f;
	public float fovSpeed = 2.0f;
	public float baseFov = 60.0f;
	public float fovPerSpeed = 0.3f;
	public float maxFov = 80.0f;
	
	void LateUpdate()
	{
		float dt = Time.deltaTime;
		Step(positionSpeed * dt, rotationSpeed * dt, fovSpeed * dt);
	}
	
	/// <summary>
	/// One easing step with the given blend factors; 1 snaps to the wanted pose.
	/// </summary>
	public void Step(float _positionBlend, float _rotationBlend, float _fovBlend)
	{
		if(target == null)
		{
			return;
		}
		Vector3 back = TRN2Utils.NullY(target.forward).normalized;
		Vector3 wanted = target.position - back * distance + Vector3.up * height;
		transform.position = Vector3.Lerp(transform.position, wanted, Mathf.Clamp01(_positionBlend));
		
		Vector3 look = target.position + Vector3.up * lookHeight - transform.position;
		if(look != Vector3.zero)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(look), Mathf.Clamp01(_rotationBlend));
		}
		
		Camera cam = GetComponent<Camera>();
		if(cam != null)
		{
			Rigidbody body = target.GetComponent<Rigidbody>();
			float speed = body != null ? body.velocity.magnitude : 0;
			float fov = Mathf.Min(baseFov + speed * fovPerSpeed, maxFov);
			cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fov, Mathf.Clamp01(_fovBlend));
		}
	}
}
