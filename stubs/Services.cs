// Stand-in for the ad, leaderboard/achievement, analytics, share, e-mail, toast and update
// services of the device. Nothing is sent anywhere: each call is reported on the log. One
// instance is kept across scenes; it is always online with a video ready, and a reward video
// rewards at once, the way the real ad callback does.
using System.Collections.Generic;
using UnityEngine;

public class Services : MonoBehaviour
{
	public static Services INSTANCE;
	public bool canShowInterstitial;
	Dictionary<string, int> best = new Dictionary<string, int>();

	void Awake()
	{
		if (INSTANCE != null && INSTANCE != this)
		{
			Destroy(gameObject);
			return;
		}
		INSTANCE = this;
		DontDestroyOnLoad(gameObject);
	}

	static void Report(string call) => Debug.Log("Services: " + call);

	public bool isOnline() => true;
	public bool VideoReady() => true;
	public void checkUpdate() => Report("checkUpdate");
	public void ShowBanner() => Report("ShowBanner");
	public void unShowBanner() => Report("unShowBanner");
	public void ShowInterstitial() => Report("ShowInterstitial");
	public void ShowToastIOSAndAndroid(string message) => Report("Toast " + message);
	public void EmailUs() => Report("EmailUs");
	public void ShowShared() => Report("ShowShared");
	public void showLeaderBoard() => Report("showLeaderBoard");
	public void showAchievement() => Report("showAchievement");
	public void UnlockAchievement(string id) => Report("UnlockAchievement " + id);
	public void GA_AddOncreat(string screenName) => Report("GA_AddOncreat " + screenName);

	/// <summary>Keeps the best score sent to each leaderboard.</summary>
	public void AddScore(int score, string leaderboard)
	{
		if (!best.TryGetValue(leaderboard, out int old) || score > old)
			best[leaderboard] = score;
		Report("AddScore " + score + " " + leaderboard + " (best " + best[leaderboard] + ")");
	}

	public void ShowRewardVideo(string placement)
	{
		Report("ShowRewardVideo " + placement);
		GameManager.instance.ResultVideoAds();
	}
}
