// Stand-in for UniSpline's BaseSpline and its SplineIterator: a Catmull-Rom curve through the control points (ends
// doubled), measured by arc length; the iterator reads positions and tangents at a distance along it.
using System;
using UnityEngine;

public class BaseSpline
{
	const int Steps = 20;
	readonly Vector3[] pts;
	readonly float[] lengths;   // arc length at each sample, Steps samples per segment

	public BaseSpline(Vector3[] _points)
	{
		pts = _points;
		int segs = Math.Max(0, pts.Length - 1);
		lengths = new float[segs * Steps + 1];
		Vector3 prev = Point(0f);
		for (int i = 1; i < lengths.Length; i++)
		{
			Vector3 p = Point(i / (float)Steps);
			lengths[i] = lengths[i - 1] + (p - prev).magnitude;
			prev = p;
		}
	}

	public float Length { get { return lengths[lengths.Length - 1]; } }

	public SplineIterator GetIterator() { return new SplineIterator(this); }

	// Curve parameter (segment index + fraction) at a distance along the spline.
	float ParamAt(float _dist)
	{
		if (lengths.Length < 2) return 0f;
		_dist = Mathf.Clamp(_dist, 0f, Length);
		int lo = 0, hi = lengths.Length - 1;
		while (hi - lo > 1) { int mid = (lo + hi) / 2; if (lengths[mid] <= _dist) lo = mid; else hi = mid; }
		float span = lengths[hi] - lengths[lo];
		return (lo + (span > 0f ? (_dist - lengths[lo]) / span : 0f)) / Steps;
	}

	Vector3 P(int _i) { return pts[Mathf.Clamp(_i, 0, pts.Length - 1)]; }

	Vector3 Point(float _u)
	{
		if (pts.Length == 0) return Vector3.zero;
		int i = Math.Min((int)_u, Math.Max(0, pts.Length - 2));
		float t = _u - i, t2 = t * t, t3 = t2 * t;
		Vector3 p0 = P(i - 1), p1 = P(i), p2 = P(i + 1), p3 = P(i + 2);
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}

	Vector3 Tangent(float _u)
	{
		if (pts.Length < 2) return Vector3.forward;
		int i = Math.Min((int)_u, pts.Length - 2);
		float t = _u - i, t2 = t * t;
		Vector3 p0 = P(i - 1), p1 = P(i), p2 = P(i + 1), p3 = P(i + 2);
		Vector3 d = 0.5f * ((p2 - p0) + 2f * (2f * p0 - 5f * p1 + 4f * p2 - p3) * t + 3f * (3f * p1 - p0 - 3f * p2 + p3) * t2);
		return d.sqrMagnitude > 0f ? d.normalized : (p2 - p1).normalized;
	}

	public Vector3 GetPosition(float _dist) { return Point(ParamAt(_dist)); }
	public Vector3 GetTangent(float _dist) { return Tangent(ParamAt(_dist)); }

	public class SplineIterator
	{
		readonly BaseSpline spline;
		Transform space;
		float offset;

		public SplineIterator(BaseSpline _spline) { spline = _spline; }

		// Positions and tangents come out in this transform's space (world), instead of the spline's local space.
		public void SetTransform(Transform _transform) { space = _transform; }
		public void SetOffset(float _distance) { offset = Mathf.Clamp(_distance, 0f, spline.Length); }

		public Vector3 GetPosition()
		{
			Vector3 p = spline.GetPosition(offset);
			return space != null ? space.TransformPoint(p) : p;
		}

		public Vector3 GetTangent()
		{
			Vector3 t = spline.GetTangent(offset);
			return space != null ? space.TransformDirection(t) : t;
		}
	}
}
