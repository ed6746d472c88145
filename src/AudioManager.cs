/*
 * Plays looping background music and one-shot sound effects through two AudioSources, picking the
 * clip from inspector-assigned fields by enum value. Awake keeps a single instance alive across
 * scene loads and removes later copies. Both play methods read their volume from GameData.instance
 * on every call, so that object must exist before either is used.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public enum AmbientMusic
	{
		MenuMusic,
		GameMusic
	}

	public enum SoundEffects
	{
		Shoot,
        Click,
		Dialog,
		Money,
		Error,
        RimColision,
        BoardReward,
        Winner,
        Losser,
        Timeout
	}

	/// <summary>
	/// Set by the first Awake; other scripts reach the manager through it.
	/// </summary>
	public static AudioManager instance;

	public AudioClip ShootSound;
    public AudioClip ClickSound;
	public AudioClip DialogSound;
	public AudioClip MoneySound;
	public AudioClip ErrorSound;
    public AudioClip RimSound;
    public AudioClip BoardRewardSound;
    public AudioClip WinnerSound;
    public AudioClip LosserSound;
    public AudioClip TimeoutSound;

    public AudioClip MenuMusic;
	public AudioClip GameMusic;

	public AudioSource MusicSource;
	public AudioSource EffectSource;

	void Awake()
	{
		// Later copies with a different object, such as one placed in each scene, destroy
		// themselves so only the first keeps playing.
		if (instance == null)
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}

	public void PlayMusic(AudioManager.AmbientMusic source)
	{
		// MenuMusic is the fallback for any enum value the switch does not list.
		AudioClip music = MenuMusic;
		MusicSource.loop = true;
		MusicSource.volume = GameData.instance.Music;

		switch (source)
		{
			case AudioManager.AmbientMusic.MenuMusic:
				music = MenuMusic;
				break;

            case AudioManager.AmbientMusic.GameMusic:
				music = GameMusic;
				break;
		}

		// Stopping and then reassigning makes the chosen track restart from its beginning, even
		// when it is already playing.
		MusicSource.Stop();
		MusicSource.clip = music;
		MusicSource.Play();
	}

	public void PlaySoundEffect(AudioManager.SoundEffects effect)
	{
		// Stays null for any value not listed in the switch.
		AudioClip clip = null;
		EffectSource.volume = GameData.instance.Sounds;

		switch (effect)
		{
            case AudioManager.SoundEffects.Shoot:
				clip = ShootSound;
				break;

            case AudioManager.SoundEffects.Click:
                clip = ClickSound;
                break;

            case AudioManager.SoundEffects.Dialog:
				clip = DialogSound;
				break;

            case AudioManager.SoundEffects.Money:
				clip = MoneySound;
				break;

            case AudioManager.SoundEffects.Error:
				clip = ErrorSound;
				break;

            case AudioManager.SoundEffects.RimColision:
                clip = RimSound;
                break;

            case AudioManager.SoundEffects.BoardReward:
                clip = BoardRewardSound;
                break;

            case AudioManager.SoundEffects.Winner:
                clip = WinnerSound;
                break;

            case AudioManager.SoundEffects.Losser:
                clip = LosserSound;
                break;

            case AudioManager.SoundEffects.Timeout:
                clip = TimeoutSound;
                break;
		}

		// PlayOneShot layers this clip over effects that are still sounding instead of cutting
		// them off.
		EffectSource.PlayOneShot(clip);
	}
}
