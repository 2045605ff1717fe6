using UnityEngine;
using System.Collections.Generic;

public class AnalyticsFlurryAndroid : IAnalytics
{
	public AnalyticsFlurryAndroid(string _appId)
	{
		// Constructing the object starts the Flurry session right away, so create it once before
		// any logging call.
		FlurryAndroid.onStartSession(_appId, true, true, true);
	}
	
	public override void LogEvent(string _event)
	{
		FlurryAndroid.logEvent(_event);
	}
	
	public override void LogEventWithParams(string _event, Dictionary<string, string> _parameters)
	{
		FlurryAndroid.logEvent(_event, _parameters);
	}
	public override void LogEventWithParams(string _event, string _paramName,string _paramValue, Dictionary<string, string> _variables )
	{
		// Folds the pair into the event name rather than the parameters: ("Level", "Id", "3") logs
		// "LevelId_3" with _variables as parameters.
		LogEventWithParams(_event + string.Empty + _paramName + "_" + _paramValue ,_variables);
	}
}
