using UnityEngine;

/// <summary>
/// Tuning screen shown before a race that ignores career settings: car stats for the player and
/// the CPU cars and the handicap, each changed with its plus and minus buttons, then Go.
/// </summary>
public class DebugMenu : MonoBehaviour
{
	[System.Serializable]
	public class Value
	{
		public float val;
		public float step = 0.1f;
		public BoundingBoxButton plusButton;
		public BoundingBoxButton minusButton;
		public BravoText text;
		
		public void Init()
		{
			if(plusButton != null)
			{
				plusButton.onTouch += delegate(BoundingBoxButton _b) { Change(step); };
			}
			if(minusButton != null)
			{
				minusButton.onTouch += delegate(BoundingBoxButton _b) { Change(-step); };
			}
			Refresh();
		}
		
		public void Change(float _delta)
		{
			val = Mathf.Round((val + _delta) * 1000.0f) / 1000.0f;
			Refresh();
		}
		
		void Refresh()
		{
			if(text != null)
			{
				text.SetText(val.ToString("0.###"));
			}
		}
	}
	
	public BoundingBoxButton goButton;
	public Value speed = new Value();
	public Value acceleration = new Value();
	public Value handling = new Value();
	public Value CPUspeed = new Value();
	public Value CPUacceleration = new Value();
	public Value CPUhandling = new Value();
	public Value offset = new Value();
	public Value hardPathOffset = new Value();
	public Value minHandicap = new Value();
	public Value maxHandicap = new Value();
	
	/// <summary>
	/// Starts from the race config's values.
	/// </summary>
	void Start()
	{
		Blackboard.RaceConfig config = Blackboard.Instance.raceConfig;
		speed.val = CPUspeed.val = (float)config.cpuSettings.speed;
		acceleration.val = CPUacceleration.val = (float)config.cpuSettings.accel;
		handling.val = CPUhandling.val = (float)config.cpuSettings.stiffness;
		offset.val = config.handicapSettings.handicapOffset;
		hardPathOffset.val = config.handicapSettings.hardPathOffset;
		minHandicap.val = config.handicapSettings.minHandicap;
		maxHandicap.val = config.handicapSettings.maxHandicap;
		
		foreach(Value v in new Value[] { speed, acceleration, handling, CPUspeed, CPUacceleration, CPUhandling, offset, hardPathOffset, minHandicap, maxHandicap })
		{
			v.Init();
		}
	}
}
