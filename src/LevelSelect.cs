/*
 * Drives the level-select screen. Start allows portrait rotation only and caches the
 * ScrollSnapRect. OpenLevel(int) sets the orientation for the target scene, then hands loading to
 * LoadingScreen. The parameterless overload opens the level for the page currently shown, and
 * Escape opens scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelect : MonoBehaviour {

    ScrollSnapRect scrollSnapRect;

    void Start () {
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;

        scrollSnapRect = FindObjectOfType<ScrollSnapRect>();

    }
	
	void Update () {
	    if(Input.GetKeyDown(KeyCode.Escape))
        {
            OpenLevel(0);
        }
	}

    public void OpenLevel(int scene)
    {
        SoundManager.instance.clickedSound();

        // Scene 0 and the last scene in the build are always portrait. Other scenes follow the
        // saved SCREENMODE, where 0 means portrait and any other value, including the default of 1
        // when nothing is saved, means landscape.
        if (scene != 0 && scene != SceneManager.sceneCountInBuildSettings - 1)
        {
            if (PlayerPrefs.GetInt(StaticStrings.SCREENMODE, 1) == 0)
            {
                Screen.orientation = ScreenOrientation.Portrait;
                Screen.autorotateToPortrait = true;
                Screen.autorotateToPortraitUpsideDown = true;
                Screen.autorotateToLandscapeLeft = false;
                Screen.autorotateToLandscapeRight = false;
            }
            else
            {
                Screen.orientation = ScreenOrientation.Landscape;
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;
            }
        }
        else
        {
            Screen.orientation = ScreenOrientation.Portrait;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
        }

        if (Services.INSTANCE)
        {
            // Clearing this flag keeps LoadingScreen.FadeOut from showing an interstitial when the
            // next scene starts.
            Services.INSTANCE.canShowInterstitial = false;
        }
        LoadingScreen.instance.OpenLevel(scene);
        Time.timeScale = 1;
    }

    public void OpenLevel()
    {
        // Pages are zero-based and scenes are offset by one. With LevelUnlock 3, page 2 opens
        // scene 3, but page 3 opens nothing.
        if (scrollSnapRect._currentPage < scrollSnapRect.LevelUnlock)
        {
            OpenLevel(scrollSnapRect._currentPage + 1);
        }
    }
}
