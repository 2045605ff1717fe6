using System;
using UnityEngine;

/// <summary>
/// Rewarded videos through the Fyber SDK.
/// </summary>
public class FyberManager
{
	static FyberManager instance;
	
	public static FyberManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new FyberManager();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Plays a video; _onCompleted runs only when it was watched to the end.
	/// </summary>
	public void LoadVideoReward(Action _onCompleted, Action _onFailed)
	{
		FyberVideo.RequestVideo(_onCompleted, delegate(string _error)
		{
			Debug.Log("Video reward failed: " + _error);
			if(_onFailed != null)
			{
				_onFailed();
			}
		});
	}
}
