// Stand-in for UnityEngine.AudioSource: nothing is heard; what would play is kept for the host to print.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		AudioClip _clip;
		float _volume = 1;

		/// <summary>The clip Play plays; changing it stops the source, as in Unity.</summary>
		public AudioClip clip { get => _clip; set { _clip = value; isPlaying = false; } }
		public float volume { get => _volume; set => _volume = System.Math.Clamp(value, 0f, 1f); }
		public bool isPlaying { get; private set; }
		/// <summary>The clip of the last PlayOneShot call, and how many calls there were.</summary>
		public AudioClip lastOneShot { get; private set; }
		public int oneShotCount { get; private set; }

		public void Play() => isPlaying = _clip != null;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; oneShotCount++; }
	}
}
