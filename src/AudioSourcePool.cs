using UnityEngine;

/// <summary>
/// A fixed set of audio sources on one object, handed out in turn so overlapping sounds do not cut
/// each other off. A free source is preferred; with _steal, a busy one is reused when all play.
/// </summary>
public class AudioSourcePool
{
	AudioSource[] sources;
	int next;
	bool steal;
	
	public AudioSourcePool(int _size, GameObject _owner, bool _steal)
	{
		sources = new AudioSource[_size];
		for(int i = 0; i < _size; i++)
		{
			sources[i] = _owner.AddComponent<AudioSource>();
			sources[i].playOnAwake = false;
		}
		steal = _steal;
	}
	
	public AudioSource getAudioSource()
	{
		for(int i = 0; i < sources.Length; i++)
		{
			AudioSource source = sources[(next + i) % sources.Length];
			if(!source.isPlaying)
			{
				next = (next + i + 1) % sources.Length;
				return source;
			}
		}
		if(!steal)
		{
			return null;
		}
		AudioSource oldest = sources[next];
		next = (next + 1) % sources.Length;
		return oldest;
	}
}
