/*
 * Once Services.INSTANCE exists at start, this reports ScreenName through GA_AddOncreat after a
 * one-second delay.
 */
using UnityEngine;

public class PluginJava : MonoBehaviour {
	public string ScreenName;

	private void Start() {
		if (Services.INSTANCE != null) {
			Invoke("CallLateStart", 1f);
		}
	}

	private void CallLateStart() {
		Services.INSTANCE.GA_AddOncreat(ScreenName);
	}
}
