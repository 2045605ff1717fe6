using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The race line: a closed Catmull-Rom path through the control points (the listed transforms, or
/// else the children in order), sampled in divs steps per control point. Point indices wrap
/// around the lap, so any int is valid.
/// </summary>
public class Circuit : MonoBehaviour
{
	public int divs = 4;
	public Transform[] controlPoints;
	public float gridRowGap = 3.0f;
	public float gridLaneWidth = 3.0f;
	public Color gizmoColor = Color.yellow;
	
	Vector3[] points;
	Vector3[] dirs;
	Vector3[] normals;
	Vector3[] cotgs;
	float[] lengths;
	float[] distances;
	float totalLength;
	
	public void Set(Circuit _circuit)
	{
		_circuit.Build();
		divs = _circuit.divs;
		gridRowGap = _circuit.gridRowGap;
		gridLaneWidth = _circuit.gridLaneWidth;
		SetPoints((Vector3[])_circuit.points.Clone());
	}
	
	/// <summary>
	/// Each point of _path projected on the nearest segment of _circuit: a path along the centre
	/// line with the same indices as _path.
	/// </summary>
	public void SetFromProjection(Circuit _path, Circuit _circuit)
	{
		_path.Build();
		_circuit.Build();
		divs = _path.divs;
		gridRowGap = _circuit.gridRowGap;
		gridLaneWidth = _circuit.gridLaneWidth;
		Vector3[] projected = new Vector3[_path.points.Length];
		for(int i = 0; i < projected.Length; i++)
		{
			projected[i] = _circuit.ClosestPoint(_path.points[i]);
		}
		SetPoints(projected);
	}
	
	public void SetPoints(Vector3[] _points)
	{
		points = _points;
		int n = points.Length;
		dirs = new Vector3[n];
		lengths = new float[n];
		distances = new float[n];
		normals = new Vector3[n];
		cotgs = new Vector3[n];
		totalLength = 0;
		for(int i = 0; i < n; i++)
		{
			Vector3 seg = points[(i + 1) % n] - points[i];
			lengths[i] = seg.magnitude;
			dirs[i] = seg.normalized;
			distances[i] = totalLength;
			totalLength += lengths[i];
		}
		for(int i = 0; i < n; i++)
		{
			Vector3 normal = (dirs[BravoMaths.Mod(i - 1, n)] + dirs[i]).normalized;
			normals[i] = normal == Vector3.zero ? dirs[i] : normal;
			// Sideways vector lying in the point's plane whose component across the segment is 1,
			// so a shift of cotg * d keeps a distance d from the segment's line.
			Vector3 side = TRN2Utils.NullY(TRN2Utils.Perp(normals[i])).normalized;
			Vector3 across = TRN2Utils.NullY(TRN2Utils.Perp(dirs[i])).normalized;
			float cos = Vector3.Dot(side, across);
			cotgs[i] = side / Mathf.Max(cos, 0.2f);
		}
	}
	
	void Build()
	{
		if(points != null)
		{
			return;
		}
		List<Vector3> controls = new List<Vector3>();
		if(controlPoints != null && controlPoints.Length > 0)
		{
			foreach(Transform t in controlPoints)
			{
				controls.Add(t.position);
			}
		}
		else
		{
			foreach(Transform t in transform)
			{
				controls.Add(t.position);
			}
		}
		int nc = controls.Count;
		int steps = Mathf.Max(divs, 1);
		Vector3[] sampled = new Vector3[nc * steps];
		for(int i = 0; i < nc; i++)
		{
			Vector3 p0 = controls[BravoMaths.Mod(i - 1, nc)];
			Vector3 p1 = controls[i];
			Vector3 p2 = controls[(i + 1) % nc];
			Vector3 p3 = controls[(i + 2) % nc];
			for(int s = 0; s < steps; s++)
			{
				float t = (float)s / steps;
				float t2 = t * t;
				float t3 = t2 * t;
				sampled[i * steps + s] = 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
			}
		}
		SetPoints(sampled);
	}
	
	int Idx(int _idx)
	{
		Build();
		return BravoMaths.Mod(_idx, points.Length);
	}
	
	public int GetNPoints()
	{
		Build();
		return points.Length;
	}
	
	public Vector3 GetPoint(int _idx) { int i = Idx(_idx); return points[i]; }
	public Vector3 GetDir(int _idx) { int i = Idx(_idx); return dirs[i]; }
	public Vector3 GetNormal(int _idx) { int i = Idx(_idx); return normals[i]; }
	public Vector3 GetCotg(int _idx) { int i = Idx(_idx); return cotgs[i]; }
	public float GetLength(int _idx) { int i = Idx(_idx); return lengths[i]; }
	public float GetTotalLength() { Build(); return totalLength; }
	
	/// <summary>
	/// Distance along the path from point 0 to point _idx, counting whole laps: negative before
	/// the start line, beyond the lap length after it.
	/// </summary>
	public float GetDistance(int _idx)
	{
		int n = GetNPoints();
		int lap = Mathf.FloorToInt((float)_idx / n);
		return distances[Idx(_idx)] + lap * totalLength;
	}
	
	public Vector3 ClosestPoint(Vector3 _position)
	{
		Build();
		Vector3 best = points[0];
		float bestDist = float.PositiveInfinity;
		for(int i = 0; i < points.Length; i++)
		{
			float t = lengths[i] > 0 ? Mathf.Clamp(Vector3.Dot(_position - points[i], dirs[i]), 0, lengths[i]) : 0;
			Vector3 p = points[i] + dirs[i] * t;
			float d = (p - _position).sqrMagnitude;
			if(d < bestDist)
			{
				bestDist = d;
				best = p;
			}
		}
		return best;
	}
	
	public int ClosestPointIdx(Vector3 _position)
	{
		Build();
		int best = 0;
		for(int i = 1; i < points.Length; i++)
		{
			if((points[i] - _position).sqrMagnitude < (points[best] - _position).sqrMagnitude)
			{
				best = i;
			}
		}
		return best;
	}
	
	/// <summary>
	/// Starting grid behind point 0: two lanes, _pos 0 and 1 in the first row, facing along the
	/// circuit.
	/// </summary>
	public void SetTransformOnGoalPos(Transform _t, int _pos)
	{
		Vector3 forward = TRN2Utils.NullY(GetNormal(0)).normalized;
		Vector3 right = Vector3.Cross(Vector3.up, forward);
		int row = _pos / 2;
		float side = _pos % 2 == 0 ? -0.5f : 0.5f;
		_t.position = GetPoint(0) - forward * gridRowGap * (row + 1) + right * gridLaneWidth * side;
		_t.rotation = Quaternion.LookRotation(forward);
	}
	
	public void OnDrawGizmos()
	{
		int n = GetNPoints();
		if(n == 0)
		{
			return;
		}
		Gizmos.color = gizmoColor;
		for(int i = 0; i < n; i++)
		{
			Gizmos.DrawLine(points[i], points[(i + 1) % n]);
		}
	}
}
