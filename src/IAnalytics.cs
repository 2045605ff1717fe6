/*
 * Contract for analytics backends: plain events, events with a parameter dictionary, and events
 * with a leading name/value pair plus a variables dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class IAnalytics {
  public abstract void LogEvent(string _event);
  public abstract void LogEventWithParams(string _event, Dictionary<string,string> _parameters);
  public abstract void LogEventWithParams(string _event, string _paramName, string _paramValue, Dictionary<string,string> _variables);
}
