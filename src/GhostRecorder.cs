using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records its target's position and rotation every frameSkip frames while not paused. After
/// maxSamples samples it stops and raises onGhostRecordFull once.
/// </summary>
public class GhostRecorder : MonoBehaviour
{
	public delegate void OnGhostRecordFull();
	public event OnGhostRecordFull onGhostRecordFull;
	
	public bool paused;
	public Transform target;
	public int frameSkip = 14;
	public int maxSamples = 600;
	public float time;
	
	GhostData data = new GhostData();
	int frameCount;
	bool full;
	
	public GhostData Data { get { return data; } }
	
	public void SetTarget(Transform _target, Blackboard.RaceConfig.CPUSettings _specs, Dictionary<string, int> _parts)
	{
		target = _target;
		data = new GhostData();
		if(_specs != null)
		{
			data.speed = _specs.speed;
			data.accel = _specs.accel;
			data.stiffness = _specs.stiffness;
		}
		if(_parts != null)
		{
			data.carData = new Dictionary<string, int>(_parts);
		}
		frameCount = 0;
		time = 0;
		full = false;
	}
	
	public void SetFrameSkip(int _frameSkip, int _maxSamples)
	{
		frameSkip = Mathf.Max(1, _frameSkip);
		maxSamples = _maxSamples;
	}
	
	void Update()
	{
		if(paused || full || target == null)
		{
			return;
		}
		if(frameCount % frameSkip == 0)
		{
			AddSample();
			if(data.samples.Count >= maxSamples)
			{
				full = true;
				if(onGhostRecordFull != null)
				{
					onGhostRecordFull();
				}
			}
		}
		frameCount++;
		time += Time.deltaTime;
	}
	
	void AddSample()
	{
		GhostData.Sample s;
		s.time = time;
		s.position = target.position;
		s.rotation = target.rotation;
		data.samples.Add(s);
	}
	
	/// <summary>
	/// The run so far with its race time; the current pose closes it so a replay ends where the run
	/// ended.
	/// </summary>
	public GhostData Finish(float _raceTime)
	{
		int n = data.samples.Count;
		if(target != null && (n == 0 || data.samples[n - 1].time < time))
		{
			AddSample();
		}
		data.raceTime = _raceTime;
		return data;
	}
	
	public void Save(string _path, float _raceTime)
	{
		Finish(_raceTime).Save(_path);
	}
	
	public byte[] Save(float _raceTime)
	{
		return Finish(_raceTime).ToBytes();
	}
}
