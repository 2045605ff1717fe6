using UnityEngine;

/// <summary>
/// Replays a recorded run on its target while not paused, interpolating between samples. When the
/// last sample is reached it raises onGhostPlayDone once and leaves the target alone.
/// </summary>
public class GhostPlayer : MonoBehaviour
{
	public delegate void OnGhostPlayDone();
	public event OnGhostPlayDone onGhostPlayDone;
	
	public Transform target;
	public bool paused;
	public GhostData info;
	public float time;
	public bool done;
	int sampleIdx;
	
	public static bool Exists(string _path)
	{
		return GhostData.Load(_path) != null;
	}
	
	public void Set(GhostData _info)
	{
		info = _info;
		time = 0;
		sampleIdx = 0;
		done = false;
		Apply();
	}
	
	void Update()
	{
		if(paused || done || info == null || target == null)
		{
			return;
		}
		time += Time.deltaTime;
		Apply();
		if(info.samples.Count == 0 || time >= info.samples[info.samples.Count - 1].time)
		{
			done = true;
			if(onGhostPlayDone != null)
			{
				onGhostPlayDone();
			}
		}
	}
	
	void Apply()
	{
		if(info == null || target == null || info.samples.Count == 0)
		{
			return;
		}
		int last = info.samples.Count - 1;
		while(sampleIdx < last && info.samples[sampleIdx + 1].time <= time)
		{
			sampleIdx++;
		}
		GhostData.Sample a = info.samples[sampleIdx];
		if(sampleIdx == last)
		{
			target.position = a.position;
			target.rotation = a.rotation;
			return;
		}
		GhostData.Sample b = info.samples[sampleIdx + 1];
		float t = b.time > a.time ? Mathf.Clamp01((time - a.time) / (b.time - a.time)) : 1;
		target.position = Vector3.Lerp(a.position, b.position, t);
		target.rotation = Quaternion.Lerp(a.rotation, b.rotation, t);
	}
	
	/// <summary>
	/// Velocity over the last two samples, for the AI to carry on from.
	/// </summary>
	public Vector3 GetFinalSpeed()
	{
		if(info == null || info.samples.Count < 2)
		{
			return Vector3.zero;
		}
		GhostData.Sample a = info.samples[info.samples.Count - 2];
		GhostData.Sample b = info.samples[info.samples.Count - 1];
		float dt = b.time - a.time;
		return dt > 0 ? (b.position - a.position) / dt : Vector3.zero;
	}
}
