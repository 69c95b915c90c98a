/*
 * Flashes a help sign until the player enters the trigger. Then it faces the player, plays the
 * heart animation and stops the flashing. It either completes the level after one real-time
 * second, with the music stopped and a win sound played, or, when canEffectMoveDK is set, opens
 * the gate through Level2OpenGate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Spine.Unity;
using Spine;

public class Princes : MonoBehaviour {
	SkeletonAnimation skeletonAnimation;
	public Spine.AnimationState spineAnimationState;
	public Skeleton skeleton;
	public Spine.Animation current;
	public bool canEffectMoveDK = false;
	[SpineAnimation]
	public string heplAnimationName;
	[SpineAnimation]
	public string heartAnimationName;
	public GameObject help;

	// Use this for initialization
	void Start () {
		skeletonAnimation = GetComponent<SkeletonAnimation> ();
		if (skeletonAnimation != null) {
			spineAnimationState = skeletonAnimation.AnimationState;
			skeleton = skeletonAnimation.Skeleton;
		}
		StartCoroutine (showHelp());
	}

	/// <summary>
	/// Same rule as the player's switch: track 0 is set only when a different animation is current.
	/// </summary>
	void SwicthAnimation (string anim, bool loop, float speed) {
		if (!skeletonAnimation)
			return;
		
		current = skeletonAnimation.skeleton.data.FindAnimation (anim);

		if (spineAnimationState.GetCurrent (0).Animation != current) {
			spineAnimationState.SetAnimation (0, anim, loop);
			skeletonAnimation.loop = loop;
			skeletonAnimation.timeScale = speed;
		}
	}
	IEnumerator showHelp () {
		help.SetActive (true);
		// 0.833 s on, 0.833 s off, repeated until the hero reaches the princess.
		yield return new WaitForSeconds (0.833f);
		help.SetActive (false);
		yield return new WaitForSeconds (0.833f);
		StartCoroutine (showHelp());
	}
	void OnTriggerEnter2D (Collider2D col) {
		if (col.CompareTag ("Player")) {
			// A negative X scale faces the player when they stand to the left.
			if (col.transform.position.x < transform.position.x)
				transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
			else
				transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
			SwicthAnimation (heartAnimationName, true, 1);
			// Assumes the first child is the help sign to hide; the flashing stops with it.
			StopAllCoroutines ();
			transform.GetChild(0).gameObject.SetActive (false);
			if (!canEffectMoveDK) {
				StartCoroutine (LoadLevel ());
				SoundManager.instance.GetComponent<AudioSource> ().Stop ();
				SoundManager.instance.PlaySound (SoundManager.instance.winSound, SoundManager.instance.volumeSound);
			}
			else {
				FindObjectOfType<Level2OpenGate>().OpenGate();
			}
		}
	}
	IEnumerator LoadLevel () {
		// A real-time wait still finishes while Time.timeScale is zero.
		yield return new WaitForSecondsRealtime (1);
		GameManager.instance.LevelCompleted();
	}
}
