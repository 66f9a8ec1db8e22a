using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's clips on a small pool of audio sources, plus one source kept for UI sounds.
/// </summary>
public static class TM_AudioManager
{
	const int iNumSources = 8;

	// Least recently started first, so the head is the oldest when all are busy.
	static List<AudioSource> listSources;
	static AudioSource uiSource;
	static List<AudioClip> listClipsThisFrame = new List<AudioClip>();

	public static void InitSources()
	{
		GameObject goAudio = new GameObject("TM_AudioManager");
		listSources = new List<AudioSource>();
		for (int i = 0; i < iNumSources; i++)
		{
			listSources.Add(goAudio.AddComponent<AudioSource>());
		}
		uiSource = goAudio.AddComponent<AudioSource>();
		listClipsThisFrame.Clear();
	}

	/// <summary>
	/// The same clip is started at most once a frame.
	/// </summary>
	public static void PlayClip(AudioClip clip)
	{
		if (clip == null || listClipsThisFrame.Contains(clip))
		{
			return;
		}
		listClipsThisFrame.Add(clip);

		AudioSource source = listSources.Find(a => !a.isPlaying);
		if (source == null)
		{
			source = listSources[0];
		}
		listSources.Remove(source);
		listSources.Add(source);

		source.clip = clip;
		source.Play();
	}

	/// <summary>
	/// Plays only when the UI source is quiet.
	/// </summary>
	public static void PlayUIClip(AudioClip clip)
	{
		if (clip == null || uiSource.isPlaying)
		{
			return;
		}
		uiSource.clip = clip;
		uiSource.Play();
	}

	public static void Update()
	{
		listClipsThisFrame.Clear();
	}
}
