// Stand-in for the engine: particle systems and audio, plain. A sound played is written to the log.
namespace UnityEngine
{
	public partial class ParticleSystem : Component
	{
		public float gravityModifier;
		public bool isPlaying = true;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public partial class AudioClip : Object { }

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void PlayOneShot(AudioClip clip) { Debug.Log("[audio] " + name + " plays " + (clip ? clip.name : "nothing")); }
	}
}
