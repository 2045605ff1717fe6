/*
 * Forwards analytics events to FuseAPI after starting the shared FuseManager session, converting
 * string parameters into the float-valued Hashtable that FuseAPI.RegisterEvent is given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsFuseBoxx : IAnalytics
{
  public AnalyticsFuseBoxx()
  {
    FuseManager.Initialize();
  }

  public override void LogEvent(string _event)
  {
    FuseAPI.RegisterEvent(_event);
  }

  public override void LogEventWithParams(string _event, Dictionary<string, string> _parameters)
  {
    FuseAPI.RegisterEvent(_event, CreateVars(_parameters));
  }

  public override void LogEventWithParams(string _event, string _paramName, string _paramValue, Dictionary<string, string> _variables)
  {
    FuseAPI.RegisterEvent(_event, _paramName, _paramValue, CreateVars(_variables));
  }

  /// <summary>
  /// Only values that parse as float are kept. For example, {"score":"12.5","name":"bob"} yields
  /// {score: 12.5}, and name is logged as an error and dropped.
  /// </summary>
  private Hashtable CreateVars(Dictionary<string, string> _variables)
  {
    Hashtable vars = new Hashtable();
    foreach( KeyValuePair<string, string> item in _variables) {
      float value = 0;
      if(float.TryParse(item.Value, out value)) {
        vars.Add(item.Key, value);
      } else {
        Debug.LogError("(" + item.Key + ":" + item.Value + ") Error: FuseBoxx only supports variables of type float");
      }
    }
    return vars;
  }
}
