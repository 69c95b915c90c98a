using UnityEngine;

/// <summary>
/// One instance across scenes. The first AudioSource plays the music, a second one the effects;
/// a volume of 1 is on and 0 off.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;
	public float volumeMusic = 1;
	public float volumeSound = 1;

	public AudioClip themeMusic;
	public AudioClip themeMusicPlay;
	public AudioClip clickSound;
	public AudioClip hitItemSound;
	public AudioClip moveSound;
	public AudioClip climbSound;
	public AudioClip jumpSound;
	public AudioClip dieSound;
	public AudioClip gameOverSound;
	public AudioClip winSound;
	public AudioClip enemyDie;
	public AudioClip IceDrop;
	public AudioClip AddFireEnemy;
	public AudioClip DonkeySolleviaDrop;

	AudioSource music;
	AudioSource sound;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		AudioSource[] sources = GetComponents<AudioSource>();
		music = sources[0];
		sound = sources.Length > 1 ? sources[1] : gameObject.AddComponent<AudioSource>();
	}

	/// <summary>Plays one effect at a time: a new one cuts off the last.</summary>
	public void PlaySound(AudioClip clip, float volume)
	{
		sound.Stop();
		sound.clip = clip;
		sound.volume = volume;
		sound.Play();
	}

	/// <summary>Plays an effect over whatever is playing.</summary>
	public void PlaySoundUnlimit(AudioClip clip, float volume)
	{
		sound.PlayOneShot(clip, volume);
	}

	public void PlayClip(AudioClip clip)
	{
		music.clip = clip;
		music.volume = volumeMusic;
		music.Play();
	}

	public void StopAllMusic()
	{
		music.Stop();
	}

	public void clickedSound()
	{
		PlaySoundUnlimit(clickSound, volumeSound);
	}

	public void OnOffMusic()
	{
		volumeMusic = volumeMusic == 1 ? 0 : 1;
		music.volume = volumeMusic;
		clickedSound();
	}

	public void OnOffSound()
	{
		volumeSound = volumeSound == 1 ? 0 : 1;
		clickedSound();
	}
}
