using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the effects: 2D sounds on its own source, 3D sounds on the source the caller owns. Keeps
/// every clip it was asked to play, in order.
/// </summary>
public class SoundManager : MonoBehaviour
{
	static SoundManager instance;

	public List<AudioClip> played = new List<AudioClip>();
	AudioSource source2D;

	public static SoundManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			return instance;
		}
	}

	public void Play2DSound(AudioClip _clip)
	{
		if(_clip == null)
		{
			return;
		}
		if(source2D == null)
		{
			source2D = gameObject.AddComponent<AudioSource>();
		}
		played.Add(_clip);
		source2D.PlayOneShot(_clip);
	}

	public void Play3DSound(AudioClip _clip, AudioSource _source)
	{
		if(_clip == null || _source == null)
		{
			return;
		}
		played.Add(_clip);
		_source.clip = _clip;
		_source.Play();
	}
}
