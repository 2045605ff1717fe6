// Stand-in for UniSpline's UniSplineComponent: a spline through its control points, which are its child transforms
// (in order) or, with no children, the local points in `points`.
using System.Collections.Generic;
using UnityEngine;

public class UniSplineComponent : MonoBehaviour
{
	public List<Vector3> points = new List<Vector3>();
	BaseSpline spline;
	Vector3[] builtFrom;

	public BaseSpline Spline
	{
		get
		{
			var pts = new List<Vector3>();
			foreach (Transform child in transform) pts.Add(child.localPosition);
			if (pts.Count == 0) pts.AddRange(points);
			if (spline == null || !Same(pts, builtFrom))
			{
				builtFrom = pts.ToArray();
				spline = new BaseSpline(builtFrom);
			}
			return spline;
		}
	}

	static bool Same(List<Vector3> _a, Vector3[] _b)
	{
		if (_a.Count != _b.Length) return false;
		for (int i = 0; i < _b.Length; i++) if (_a[i] != _b[i]) return false;
		return true;
	}
}
