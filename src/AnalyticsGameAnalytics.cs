/*
 * Analytics backend that sends design events to GameAnalytics through GA, with its keys set once
 * in the constructor. Parameterised events are flattened so that each dictionary entry becomes its
 * own colon-joined event. An entry is sent with a numeric value only when its value parses as a
 * float.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsGameAnalytics : IAnalytics {
  public AnalyticsGameAnalytics(string appKey, string appSecret ) {
    GA.SettingsGA.SetKeys(appKey,appSecret);
  }

  public override void LogEvent(string _event) {
    GA.API.Design.NewEvent(_event);
  }

  public override void LogEventWithParams(string _event, Dictionary<string,string>_parameters) {
    LogEventByParameters(_event,_parameters);
  }

  public override void LogEventWithParams(string _event, string _paramName, string _paramValue, Dictionary<string,string>_variables) {
    // For event LEVEL, param id and value 3, the prefix is LEVEL:id:3, and each variable key is
    // then appended to it.
    string preString = _event+":"+_paramName+":"+_paramValue;
    LogEventByParameters(preString, _variables);
  }

  private void LogEventByParameters(string preString, Dictionary<string,string>_parameters) {
    foreach(KeyValuePair<string,string> pair in _parameters) {
      string finalEvent = preString + ":"+pair.Key;
      float value;
      // "2.5" sends the event with value 2.5, while "abc" sends it without a value.
      bool isFloat = float.TryParse(pair.Value, out value);
      if(Debug.isDebugBuild) {
        if(isFloat) {
          Debug.Log("[GameAnalytics] "+finalEvent+" ("+value+")");
        } else {
          Debug.Log("[GameAnalytics] "+finalEvent);
        }
      }
      if(isFloat) {
        GA.API.Design.NewEvent(finalEvent,value);
      }else {
        GA.API.Design.NewEvent(finalEvent);
      }
    }
  }
}
