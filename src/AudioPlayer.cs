/*
 * Acts as the scene-wide sound player. Awake registers the component as the static instance and
 * adds a main source for one-shot clips, and each PlayLoop call adds another looping source on the
 * same GameObject. The mute, unmute and stop methods walk every AudioSource on that GameObject.
 * The static muteAll flag lives outside any instance, so a later Awake or PlayLoop starts muted
 * when it is set.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
	public static bool muteAll = false;

	private static AudioPlayer instance;

	private AudioSource mainSource;

	public static AudioPlayer GetInstance()
	{
		if (instance == null)
		{
			Debug.LogError("AudioPlayer instance is null. Do you have AudioPlayer in your scene?");
		}
		
		return instance;
	}

	void Awake()
	{
		instance = this;

		mainSource = gameObject.AddComponent<AudioSource>();

		if (muteAll)
		{
			MuteAll(muteAll);
		}
	}

	public void PlaySingle(AudioClip clip, float volume)
	{
		mainSource.PlayOneShot(clip, volume);
	}
	
	public AudioSource PlayLoop(AudioClip clip, float volume)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.loop = true;
		source.mute = muteAll;
		source.Play();
		return source;
	}

	public void MuteSecondary()
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource>();

		foreach (AudioSource source in sources)
		{
			// Skipping the main source keeps one-shot effects audible while the loops are
			// silenced.
			if (source != mainSource)
			{
				source.mute = true;
			}
		}
	}

	public void UnmuteSecondary()
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource>();

		foreach (AudioSource source in sources)
		{
			if (source != mainSource)
			{
				// Sources return to the global mute flag rather than to false, so they stay silent
				// while everything is muted.
				source.mute = muteAll;
			}
		}
	}

	public void MuteAll(bool mute)
	{
		AudioPlayer.muteAll = mute;

		AudioSource[] sources = gameObject.GetComponents<AudioSource>();
		
		foreach (AudioSource source in sources)
		{
			source.mute = mute;
		}
	}
	
	public void StopAll()
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource>();
		
		foreach (AudioSource source in sources)
		{
			source.Stop();
		}
	}
	
	public bool IsMuted()
	{
		return AudioPlayer.muteAll;
	}
}
