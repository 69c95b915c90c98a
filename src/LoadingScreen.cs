/*
 * Handles scene transitions. On each scene start it plays a masked fade-out, using
 * ScreenTransitionImageEffect with a random mask, and may show an interstitial. OpenLevel shows
 * the loading panel and loads the scene asynchronously, writing progress to a text. Fades pause
 * Time.timeScale, so their tweens ignore time scale and their waits use real time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour {

    public bool isLoading;
    float timeFade = 0.5f;

    public GameObject loadingPanel;
    public GameObject fadePanel;

    public Text percent;
    public bool canShowPercent;
    public static LoadingScreen instance;
    public Object[] listTextTures;

    void Awake()
    {
        Application.targetFrameRate = 60;
        // Each Awake overwrites the static, so callers always reach the instance in the current
        // scene.
        instance = this;
        Time.timeScale = 1;
        if (!fadePanel)
        {
            // The main camera is used when no panel is set. The image effect is added if missing,
            // so later GetComponent calls on fadePanel find it.
            fadePanel = Camera.main.gameObject;
        }
        if (fadePanel.GetComponent<ScreenTransitionImageEffect>() == null)
        {
            fadePanel.AddComponent(typeof(ScreenTransitionImageEffect));
        }

        // Masks come from the inspector, or else from Resources/FadeScene/Masks. If both are
        // empty, the effect keeps its existing mask.
        if(listTextTures.Length == 0)
        {
            listTextTures = Resources.LoadAll("FadeScene/Masks", typeof(Texture2D));
        }

        if (listTextTures.Length > 0)
        {
            // The integer Random.Range excludes its upper bound, so the index is always between 0
            // and Length - 1.
            fadePanel.GetComponent<ScreenTransitionImageEffect>().maskTexture = (Texture2D) listTextTures[Random.Range(0, listTextTures.Length)];
        }
    }

    void Start()
    {
        FadeOut();
    }

    public void FadeIn(int level)
    {
        // Game time is paused while the alpha tweens from 0 to 1 over timeFade. ActiveLoading
        // waits the same span in real time, then resumes time and loads.
        Time.timeScale = 0;
        fadePanel.SetActive(true);
        fadePanel.GetComponent<CanvasRenderer>().SetAlpha(0.0f);

        Hashtable hash = new Hashtable();
        hash.Add("from", 0);
        hash.Add("to", 1.0f);
        hash.Add("time", timeFade);
        hash.Add("delay", 0);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("looptype", iTween.LoopType.none);
        hash.Add("ignoretimescale", true);
        hash.Add("onupdate", (System.Action<object>)((newValue) =>
        {
            fadePanel.GetComponent<CanvasRenderer>().SetAlpha((float)newValue);
        }));

        iTween.ValueTo(fadePanel, hash);

        StartCoroutine(ActiveLoading(level));
    }

    IEnumerator ActiveLoading(int level)
    {
        yield return new WaitForSecondsRealtime(timeFade);
        fadePanel.SetActive(false);

        loadingPanel.SetActive(true);
        isLoading = true;

        Time.timeScale = 1;

        StartCoroutine(OpenScene(level));
    }

    public void FadeOut()
    {
        if(Services.INSTANCE != null && Services.INSTANCE.canShowInterstitial)
        {
            Services.INSTANCE.ShowInterstitial();
        }

        // Time restarts after 0.2 s real time in ActiveTimeScale, and DisableFadePanel sets it to
        // 1 again at 0.6 s.
        Time.timeScale = 0;

        StartCoroutine(ActiveTimeScale());

        fadePanel.GetComponent<ScreenTransitionImageEffect>().enabled = true;

        Hashtable hash = new Hashtable();
        hash.Add("from", 1.0f);
        hash.Add("to", 0f);
        hash.Add("time", timeFade);
        hash.Add("delay", 0);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("looptype", iTween.LoopType.none);
        hash.Add("ignoretimescale", true);
        hash.Add("onupdate", (System.Action<object>)((newValue) =>
        {
            // The mask value goes from 1 to 0 over timeFade, revealing the new scene.
            fadePanel.GetComponent<ScreenTransitionImageEffect>().maskValue = (float) newValue;
        }));

        iTween.ValueTo(fadePanel, hash);

        StartCoroutine(DisableFadePanel());
    }

    IEnumerator ActiveTimeScale()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        Time.timeScale = 1;
    }

    IEnumerator DisableFadePanel()
    {
        // Waiting timeFade + 0.1, which is 0.6 s, lets the 0.5 s tween finish before the effect is
        // switched off.
        yield return new WaitForSecondsRealtime(timeFade + 0.1f);
        fadePanel.GetComponent<ScreenTransitionImageEffect>().enabled = false;

        Time.timeScale = 1;
        isLoading = false;
    }

    public void OpenLevel(int level)
    {
        loadingPanel.SetActive(true);
        isLoading = true;

        Time.timeScale = 1;

        StartCoroutine(OpenScene(level));
    }


    IEnumerator OpenScene(int scene)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(scene);

        while (!async.isDone)
        {
            // Async loading reports at most 0.9 until the scene activates, so dividing by 0.9 maps
            // it onto 0 to 1. For example, 0.45 becomes 0.5 and shows "50". canShowPercent only
            // adds the "%" sign.
            float progress = Mathf.Clamp01(async.progress / 0.9f);

            if (percent)
            {
                if(canShowPercent)
                {
                    percent.text = (Mathf.RoundToInt(progress * 100)) + "%";
                }
                else
                {
                    percent.text = Mathf.RoundToInt(progress * 100) + string.Empty;
                }
            }

            // isLoading is cleared once loading reaches full progress, while the loop keeps
            // running until the operation is done.
            if (progress >= 1.0f)
            {
                isLoading = false;
            }            

            yield return null;
         }
    }
}
