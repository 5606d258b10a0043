using UnityEngine;

//plays the chase's sounds broadcast as "Audio"
public class ThiefRaidAudio : MonoBehaviour
{
	public enum AudioEnum
	{
		PoleSlide,
		Dodging,
		Slidding,
		jumping
	}

	public AudioClip[] clips; //one for each AudioEnum, in its order

	void OnEnable()
	{
		Messenger<AudioEnum, string>.AddListener("Audio", OnAudio);
	}

	void OnDisable()
	{
		Messenger<AudioEnum, string>.RemoveListener("Audio", OnAudio);
	}

	void OnAudio(AudioEnum sound, string unused)
	{
		// Needs an AudioSource on this object, and clips needs at least four entries because
		// jumping is index 3.
		GetComponent<AudioSource>().PlayOneShot(clips[(int)sound]);
	}
}
