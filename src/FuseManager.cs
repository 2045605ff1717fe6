/*
 * Runs one FuseAPI session shared by every caller, tracked as NotInitialized, Initializing or
 * Initialized. Callers pass callbacks to Initialize, which queues them until the session starts or
 * fails. On either outcome, every queued callback for that outcome runs once and both queues are
 * cleared. A failure resets the state so a later Initialize makes a fresh attempt, while a call
 * after the session has started runs its success callback at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FuseManager
{
  private static GameObject FuseAPIGo;

  enum Status {
    NotInitialized,
    Initializing,
    Initialized
  }

  private static Status status = Status.NotInitialized;
  private static bool initialized = false;
  private static List<Action> onSessionStarted = new List<Action>();
  private static List<Action<string>> onSessionLoginError = new List<Action<string>>();

  public static void Initialize(Action _onSessionStarted = null, Action<string> _onSessionLoginError = null)
  {
    // While Initializing, callbacks are only queued; StartSession is called only from
    // NotInitialized.
    if (status != Status.Initialized) {
      if (_onSessionStarted != null) {
        onSessionStarted.Add(_onSessionStarted);
      }
      if (_onSessionLoginError != null) {
        onSessionLoginError.Add(_onSessionLoginError);
      }

      if (status == Status.NotInitialized) {
        AnalyticsConfig analyticsConfig = Blackboard.Instance.GetComponent<AnalyticsConfig>();
        if (analyticsConfig == null) {
          if (_onSessionLoginError != null) {
            // Only this call's error callback runs here, and status stays NotInitialized.
            _onSessionLoginError("AnalyticsConfig not found on Blackboard, please add it");
          }
          return;
        }

        // Checking the GameObject keeps the event handlers and the prefab from being added again
        // when a failed session is retried.
        if (FuseAPIGo == null) {
          FuseAPI.GameConfigurationReceived += OnSessionStartted;
          FuseAPI.SessionLoginError += delegate(int _error) {
            OnSessionLogginError("" + _error);
          };
          FuseAPI.GameDataError += delegate(int _error, int _requestId) {
            OnSessionLogginError("" + _error);
          };

          FuseAPIGo = UnityEngine.Object.Instantiate(analyticsConfig.FuseApiPrefab) as GameObject;
          FuseAPIGo.transform.parent = Blackboard.Instance.transform;
        }

        status = Status.Initializing;

        try
        {
          FuseAPI.StartSession(analyticsConfig.FuseAndroidApiKey);
        }
        catch (System.Net.WebException _noConectionAvailablemessage)
        {
          // A WebException from StartSession takes the same error path, notifying the queued
          // callbacks and resetting the status.
          OnSessionLogginError(_noConectionAvailablemessage.Message);
        }
      }
    } else {
      if (_onSessionStarted != null) {
        _onSessionStarted();
      }
    }
  }

  public static void OnSessionStartted()
  {
    foreach (Action handler in onSessionStarted) {
      handler();
    }
    status = Status.Initialized;
    onSessionStarted.Clear();
    onSessionLoginError.Clear();

    if (Debug.isDebugBuild) {
      Dictionary<string, string> gameConfiguration = FuseAPI.GetGameConfig();
      string logConfig = "GameData received: \n";
      foreach (KeyValuePair<string, string > entry in gameConfiguration) {
        logConfig += entry.Key + ":" + entry.Value + "\n";
      }
      Debug.Log(logConfig);
    }
  }

  public static void OnSessionLogginError(string _error)
  {
    foreach (Action<string> handler in onSessionLoginError) {
      handler(_error);
    }
    status = Status.NotInitialized;
    onSessionStarted.Clear();
    onSessionLoginError.Clear();
  }
}
