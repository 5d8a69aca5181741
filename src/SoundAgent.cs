using UnityEngine;

/*--------------------------------------------------------------------------------------------
README:
This agent plays the game's sound effects and its background music.
The mute setting is kept in PlayerPrefs; a muted agent plays nothing.
----------------------------------------------------------------------------------------------*/

public class SoundAgent : MonoBehaviour
{
	public enum SoundEffects
	{
		GameStart,
		GameOver,
		GoalHit,
		GoalPostHit,
		ComboHit,
		RailHit,
		BonusGoalHit,
		MissHit,
		MenuSelect,
		MenuToggle,
	}

	/// <summary>
	/// One clip for each SoundEffects value, indexed by the enum as ScreenAgent indexes its prefabs.
	/// </summary>
	public AudioClip[] soundEffectClips = new AudioClip[System.Enum.GetNames(typeof(SoundEffects)).Length];
	public AudioClip backgroundMusicClip;

	private AudioSource effectsSource;
	private AudioSource musicSource;

	/// <summary>
	/// The PlayerPrefs key for the mute setting. It is stored as an int, where 1 means muted.
	/// </summary>
	private string muteValueString = "MuteSounds";

	private static SoundAgent mInstance = null;
	public static SoundAgent instance { get { return mInstance; } }

	// used to make sure only one instance of the class is created.
	void Awake()
	{
		if (mInstance != null)
		{
			Debug.LogError(string.Format("Only one instance of SoundAgent allowed! Destroying:" + gameObject.name + ", Other:" + mInstance.gameObject.name));
			Destroy(gameObject);
			return;
		}

		mInstance = this;

		effectsSource = gameObject.AddComponent<AudioSource>();
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.clip = backgroundMusicClip;
		musicSource.loop = true;

		// Muted sources play nothing, so the setting lives on them.
		effectsSource.mute = PlayerPrefs.GetInt(muteValueString) == 1;
		musicSource.mute = effectsSource.mute;
	}

	public static void PlayClip(SoundEffects effect)
	{
		if (instance)
			instance.internalPlayClip(effect);
	}

	private void internalPlayClip(SoundEffects effect)
	{
		AudioClip clip = soundEffectClips[(int)effect];
		if (clip)
			effectsSource.PlayOneShot(clip);
	}

	/// <summary>
	/// From the start for a new run; otherwise the paused music resumes.
	/// </summary>
	public static void PlayBackgroundMusic(bool fromStart)
	{
		if (instance)
			instance.internalPlayBackgroundMusic(fromStart);
	}

	private void internalPlayBackgroundMusic(bool fromStart)
	{
		if (fromStart)
		{
			musicSource.Stop();
			musicSource.Play();
		}
		else
		{
			musicSource.UnPause();
		}
	}

	public static void PauseBackgroundMusic()
	{
		if (instance)
			instance.musicSource.Pause();
	}

	public static void PauseSounds()
	{
		if (instance)
			instance.effectsSource.Pause();
	}

	public static void UnpauseSounds()
	{
		if (instance)
			instance.effectsSource.UnPause();
	}

	public static void MuteSounds()
	{
		if (instance)
			instance.SetMuted(true);
	}

	public static void UnmuteSounds()
	{
		if (instance)
			instance.SetMuted(false);
	}

	public static bool isMuted()
	{
		if (instance)
			return instance.effectsSource.mute;

		return false;
	}

	private void SetMuted(bool newMuted)
	{
		effectsSource.mute = newMuted;
		musicSource.mute = newMuted;
		PlayerPrefs.SetInt(muteValueString, newMuted ? 1 : 0);
	}
}
