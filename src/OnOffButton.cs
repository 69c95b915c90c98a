/*
 * A settings toggle button whose type chooses the setting. Start reads the current value, from the
 * SoundManager volumes or from PlayerPrefs, into the sprite and statusOnOff. ChangeStatus flips
 * the value, saves it, and applies its effect: sleep timeout, main-menu screen icon, or the
 * GameManager vibration flag.
 */
using UnityEngine;
using UnityEngine.UI;

public enum TypeOnOff {
	Music,
	Sound,
	WakeUp,
	Orientation,
	Vibration
}
public class OnOffButton : MonoBehaviour {

	public TypeOnOff type;

	public Image OnOff;

	public Sprite onStatus;
	public Sprite offStatus;

	/// <summary>
	/// Holds 0 or 1 for the PlayerPrefs-backed types; music and sound read the volumes instead and
	/// leave it unchanged.
	/// </summary>
	public int statusOnOff;
	// Use this for initialization
	void Start () {
		CheckStatus ();
	}

	void CheckStatus () {
		if (type == TypeOnOff.Music)
        {
			if (SoundManager.instance != null) {
				// Only a volume of exactly 1 shows as on.
				OnOff.sprite = SoundManager.instance.volumeMusic == 1 ? onStatus : offStatus;
			}
		}
        else if (type == TypeOnOff.Sound)
        {
			if (SoundManager.instance != null) {
				OnOff.sprite = SoundManager.instance.volumeSound == 1 ? onStatus : offStatus;
			}
		}
        else if (type == TypeOnOff.WakeUp)
        {
            statusOnOff = PlayerPrefs.GetInt (StaticStrings.WAKEUP, 0);
			OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;

            wakeupEvent();
		}
		// orientation
		else if (type == TypeOnOff.Orientation)
        {
            statusOnOff = PlayerPrefs.GetInt (StaticStrings.SCREENMODE, 0);
            // Writes back the value just read, so the key exists with 0 when it was absent.
            PlayerPrefs.SetInt(StaticStrings.SCREENMODE, statusOnOff);
            OnOff.sprite = (statusOnOff == 1) ? onStatus : offStatus;

            var mainMenu = FindObjectOfType<MainMenu>();
            if (mainMenu)
                mainMenu.modeScreen.sprite = mainMenu.spritesModeScreen[statusOnOff];

            // Start enables autorotation, including both portrait directions, whatever mode is
            // stored.
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
		} 
		// vibration
		else if (type == TypeOnOff.Vibration)
        {
            statusOnOff = PlayerPrefs.GetInt (StaticStrings.VIBRATION, 0);
            OnOff.sprite = (statusOnOff == 1) ? onStatus : offStatus;
		} 
	}

	public void ChangeStatus () {
		if (type == TypeOnOff.Music)
        {
			SoundManager.instance.OnOffMusic ();
			OnOff.sprite = SoundManager.instance.volumeMusic == 1 ? onStatus : offStatus;
		}
        else if (type == TypeOnOff.Sound)
        {
			SoundManager.instance.OnOffSound ();
			OnOff.sprite = SoundManager.instance.volumeSound == 1 ? onStatus : offStatus;
		}
        else if (type == TypeOnOff.WakeUp)
        {
			SoundManager.instance.clickedSound ();
			// Flips the value Start loaded, so Start must have run before the first click.
			statusOnOff = statusOnOff == 0 ? 1 : 0;
			OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
			PlayerPrefs.SetInt (StaticStrings.WAKEUP, statusOnOff);

            wakeupEvent();
		}
		// orientation
		else if (type == TypeOnOff.Orientation)
        {
            SoundManager.instance.clickedSound ();
            statusOnOff = statusOnOff == 0 ? 1 : 0;
            OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
            PlayerPrefs.SetInt (StaticStrings.SCREENMODE, statusOnOff);

            var mainMenu = FindObjectOfType<MainMenu>();
            if (mainMenu)
                mainMenu.modeScreen.sprite = mainMenu.spritesModeScreen[statusOnOff];

        }
		// vibration
        else if (type == TypeOnOff.Vibration)
        {
			SoundManager.instance.clickedSound ();
            statusOnOff = statusOnOff == 0 ? 1 : 0;
            OnOff.sprite = statusOnOff == 1 ? onStatus : offStatus;
            PlayerPrefs.SetInt (StaticStrings.VIBRATION, statusOnOff);

            if (GameManager.instance != null)
                GameManager.instance.vibrationControl = statusOnOff == 1;        
        } 
	}

    private void wakeupEvent()
    {
        // On keeps the screen awake; off returns to the system setting.
        if (statusOnOff == 1)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        else
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
}
