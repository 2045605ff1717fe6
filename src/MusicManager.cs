using UnityEngine;

/// <summary>
/// Plays one looping music track at a time; asking for the track already playing keeps it going.
/// </summary>
public class MusicManager : MonoBehaviour
{
	static MusicManager instance;

	AudioSource source;

	public static MusicManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameObject("MusicManager").AddComponent<MusicManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public AudioClip current
	{
		get { return source != null ? source.clip : null; }
	}

	public void Play(AudioClip _music)
	{
		if(source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.loop = true;
		}
		if(source.clip == _music && source.isPlaying)
		{
			return;
		}
		source.clip = _music;
		if(_music != null)
		{
			source.Play();
		}
		else
		{
			source.Stop();
		}
	}
}
