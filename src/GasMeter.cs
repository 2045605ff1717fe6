using System;
using Newtonsoft.Json;

/// <summary>
/// The fuel tank: up to maxUnits units, one delivered every secondsPerUnit of real time since the last
/// delivery while it is not full. Its units and last delivery time are saved with the save game, the Blackboard's
/// tank at once when the units are spent or refilled.
/// </summary>
[Serializable]
public class GasMeter
{
	public enum GasType
	{
		Fuel
	}
	
	/// <summary>
	/// The clock the meter reads; tests replace it to move time.
	/// </summary>
	public static Func<DateTime> clock = () => DateTime.UtcNow;
	
	[JsonIgnore]
	public int maxUnits = 5;
	[JsonIgnore]
	public double secondsPerUnit = 20 * 60;
	[JsonIgnore]
	public GasType type = GasType.Fuel;
	
	public int units = 5;
	public DateTime lastDelivery = clock();
	
	TimeSpan Interval
	{
		get { return TimeSpan.FromSeconds(secondsPerUnit); }
	}
	
	/// <summary>
	/// Delivers the units due since the last delivery. While full, the clock waits.
	/// </summary>
	void Update()
	{
		DateTime now = clock();
		if(units >= maxUnits)
		{
			units = maxUnits;
			lastDelivery = now;
			return;
		}
		if(now < lastDelivery)
		{
			lastDelivery = now;
		}
		long due = (now - lastDelivery).Ticks / Interval.Ticks;
		if(due > 0)
		{
			units = (int)Math.Min(maxUnits, units + due);
			lastDelivery = units >= maxUnits ? now : lastDelivery + TimeSpan.FromTicks(Interval.Ticks * due);
		}
	}
	
	public int GetNumUnits()
	{
		Update();
		return units;
	}
	
	public void Consume()
	{
		Update();
		if(units > 0)
		{
			units--;
		}
		Changed();
	}
	
	public void Fill()
	{
		units = maxUnits;
		lastDelivery = clock();
		Changed();
	}
	
	public void FillOneUnit()
	{
		Update();
		if(units < maxUnits)
		{
			units++;
		}
		Update();
		Changed();
	}
	
	void Changed()
	{
		if(Blackboard.Instance != null && Blackboard.Instance.gasMeter == this)
		{
			Blackboard.Instance.Save();
		}
	}
	
	public TimeSpan TimeUntilNextDelivery()
	{
		Update();
		if(units >= maxUnits)
		{
			return TimeSpan.Zero;
		}
		return lastDelivery + Interval - clock();
	}
	
	public TimeSpan TimeUntilFull()
	{
		TimeSpan next = TimeUntilNextDelivery();
		if(units >= maxUnits)
		{
			return TimeSpan.Zero;
		}
		return next + TimeSpan.FromTicks(Interval.Ticks * (maxUnits - units - 1));
	}
}
