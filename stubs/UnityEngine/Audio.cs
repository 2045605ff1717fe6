// Part of the Unity engine stand-in: AudioSource, AudioClip, AudioListener (no sound is played; each keeps its settings and playing state, and a clip that does not loop ends after its length).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public int samples, channels = 1, frequency = 44100;
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		/// <summary>A blank clip of the given name and length, as a placeholder for missing sound art.</summary>
		public static AudioClip Create(string _name, int _lengthSamples, int _channels, int _frequency, bool _3D, bool _stream)
		{
			return new AudioClip { name = _name, samples = _lengthSamples, channels = _channels, frequency = _frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		bool m_playing, m_paused;
		double m_start;
		public AudioClip clip;
		public float pitch = 1f, volume = 1f, minDistance = 1f, maxDistance = 500f, time;
		public bool loop, playOnAwake = true;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		/// <summary>Host side: the last clip handed to PlayOneShot and how many one-shots were played.</summary>
		public AudioClip lastOneShotClip;
		public int oneShotCount;

		public bool isPlaying { get { return m_playing && !m_paused && (loop || clip == null || Time.s_realTime - m_start < clip.length); } }
		public void Play() { m_playing = true; m_paused = false; m_start = Time.s_realTime; }
		public void Stop() { m_playing = m_paused = false; time = 0f; }
		public void PlayOneShot(AudioClip _clip) { PlayOneShot(_clip, 1f); }
		public void PlayOneShot(AudioClip _clip, float _volumeScale) { lastOneShotClip = _clip; oneShotCount++; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
		static AudioListener() { Engine.onReset += () => { volume = 1f; pause = false; }; }
	}
}
