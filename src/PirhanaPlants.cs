/*
 * Lowers a hazard in stepMoveY steps, one per physics tick, to 1.2 times its collider height below
 * its start. It waits timeDelay, rises back, waits again and repeats. Touching the player disables
 * the collider and kills the player with GameManager's delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PirhanaPlants : MonoBehaviour {

	public Vector3 stepMoveY;
	BoxCollider2D boxCollider2d;
	float stepMove;
	float startPointY;
	float endPointY;
	public float timeDelay = 3;
	WaitForSeconds waitDelay;
	Transform trans;

	// Use this for initialization
	void Start () {
		boxCollider2d = GetComponent<BoxCollider2D> ();
        stepMove = boxCollider2d.bounds.size.y;

        trans = transform;
		startPointY = trans.position.y;
		endPointY = startPointY - 1.2f * stepMove;
		waitDelay = new WaitForSeconds (timeDelay);
		StartCoroutine (animMoveDown ());
	}

	IEnumerator animMoveDown () {
		// Stops at or below endPointY, so it can overshoot by up to one step; with a height of 1,
		// the target is 1.2 below the start.
		while (trans.position.y > endPointY) {
			trans.position -= stepMoveY;
			yield return new WaitForFixedUpdate ();
		}
		yield return waitDelay;
		while (trans.position.y < startPointY) {
			trans.position += stepMoveY;
			yield return new WaitForFixedUpdate ();
		}
		yield return waitDelay;
		StartCoroutine (animMoveDown ());
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (col.CompareTag ("Player")) {
			boxCollider2d.enabled = false;
            col.GetComponent<MarioController>().PlayerDie(GameManager.instance.delayDieBeforeStartAgain);
		}
	}
}
