using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game events go to GameAnalytics. The provider is made on first use with the key and secret of the
/// AnalyticsConfig on the Blackboard; without it the event is dropped and the next one tries again.
/// </summary>
public class AnalyticsManager
{
	static IAnalytics provider;
	
	static IAnalytics Provider
	{
		get
		{
			if(provider == null)
			{
				AnalyticsConfig config = Blackboard.Instance != null ? Blackboard.Instance.GetComponent<AnalyticsConfig>() : null;
				if(config == null)
				{
					Debug.LogWarning("AnalyticsConfig not found on Blackboard, event dropped");
					return null;
				}
				provider = new AnalyticsGameAnalytics(config.GameAnalyticsKey, config.GameAnalyticsSecret);
			}
			return provider;
		}
	}
	
	public static void LogEvent(string _event)
	{
		if(Provider != null)
		{
			Provider.LogEvent(_event);
		}
	}
	
	public static void LogEventWithParams(string _event, Dictionary<string, string> _parameters)
	{
		if(Provider != null)
		{
			Provider.LogEventWithParams(_event, _parameters);
		}
	}
	
	public static void LogEventWithParams(string _event, string _paramName, string _paramValue, Dictionary<string, string> _variables)
	{
		if(Provider != null)
		{
			Provider.LogEventWithParams(_event, _paramName, _paramValue, _variables);
		}
	}
}
