// Stand-in for the device's vibrator: reports each vibration on the log.
using UnityEngine;

public static class Vibration
{
	public static void Vibrate(long milliseconds) => Debug.Log("Vibration: " + milliseconds + " ms");
}
