using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour {

	public static MusicManager Instance;
	public AudioClip[] Tracks;

	public AudioMixerGroup Mixer;
	private AudioSource audioSource;

	/// <summary>
	/// Only the first instance survives scene loads; a later copy destroys itself before touching
	/// the mixer or audio source, and is disabled so that this frame's Update does not touch it either.
	/// </summary>
	private void Start () {
		if (Instance != null) {
			enabled = false;
			Destroy (gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad (this);

		bool musicEnabled = PlayerPrefs.GetInt ("MusicEnabled", 1) > 0;
		bool soundEnabled =  PlayerPrefs.GetInt ("SoundEnabled", 1) > 0;

		// Mixer volumes are in decibels, so 0 is full level and -80 is effectively silent.
		Mixer.audioMixer.SetFloat ("musicVolume", musicEnabled ? 0 : -80);
		Mixer.audioMixer.SetFloat ("effectsVolume", soundEnabled ? 0 : -80);

		audioSource = GetComponent<AudioSource> ();
		audioSource.clip = Tracks [Random.Range (0, Tracks.Length)];
		audioSource.Play ();
	}
	
	private void Update () {
		// Nothing stops the music, so a source that is not playing ran its clip to the end (its
		// time is back at 0 then) and a new random track starts.
		if (!audioSource.isPlaying) {
			audioSource.clip = Tracks [Random.Range (0, Tracks.Length)];
			audioSource.Play ();
		}
	}
}
