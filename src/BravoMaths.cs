using UnityEngine;

public static class BravoMaths
{
	/// <summary>
	/// Angle in degrees from _from to _to, measured around _normal: positive when turning clockwise
	/// seen from above (forward to right around up).
	/// </summary>
	public static float GetSignedAngle(Vector3 _normal, Vector3 _from, Vector3 _to)
	{
		Vector3 from = VectorProjectionOverPlane(_from, _normal);
		Vector3 to = VectorProjectionOverPlane(_to, _normal);
		float angle = Vector3.Angle(from, to);
		return Vector3.Dot(_normal, Vector3.Cross(from, to)) < 0 ? -angle : angle;
	}
	
	public static Vector3 VectorProjectionOverPlane(Vector3 _vector, Vector3 _planeNormal)
	{
		float sqr = _planeNormal.sqrMagnitude;
		if(sqr < 1e-12f)
		{
			return _vector;
		}
		return _vector - _planeNormal * (Vector3.Dot(_vector, _planeNormal) / sqr);
	}
	
	/// <summary>
	/// Modulo that is never negative: Mod(-1, 5) is 4.
	/// </summary>
	public static int Mod(int _value, int _n)
	{
		int r = _value % _n;
		return r < 0 ? r + _n : r;
	}
}
