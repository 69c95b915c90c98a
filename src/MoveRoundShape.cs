/*
 * Moves an object around a loop every 0.02 s while speedMove is positive. It goes straight along
 * the top while above leftPoint and along the bottom while below, and turns by orbiting the end
 * points. Rotation is reset after each step, so only the position changes. A negative directMove
 * reverses both the straight steps and the orbits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveRoundShape : MonoBehaviour {

	public Transform leftPoint;
	public Transform rightPoint;
	public float speedMove = 0.015f;
	public float SpeedRotation = 9.9f;

	Transform trans;

    public int directMove = 1;
  
	// Use this for initialization
	void Start () {
		trans = transform;
		StartCoroutine (Move ());
	}


    WaitForSeconds wait = new WaitForSeconds (0.02f);
	IEnumerator Move () {
		while (speedMove > 0) {
			if (trans.position.x >= leftPoint.position.x && trans.position.x <= rightPoint.position.x && trans.position.y > leftPoint.position.y) {
				Move (Vector3.right * directMove);
			} else if (trans.position.x > rightPoint.position.x) {
				MoveRountCenter (rightPoint.position, -Vector3.forward * directMove);
			} else if (trans.position.x >= leftPoint.position.x && trans.position.x <= rightPoint.position.x && trans.position.y < leftPoint.position.y) {
				Move (Vector3.left * directMove);
			} else if (trans.position.x < leftPoint.position.x) {
				MoveRountCenter (leftPoint.position, -Vector3.forward * directMove);
			}
			yield return wait;
		}
	}

	/// <summary>
	/// One straight step is speedMove, so the defaults give 0.015 per 0.02 s tick, or 0.75 units
	/// per second.
	/// </summary>
	void Move (Vector3 direct) {
		trans.eulerAngles = Vector3.zero;
		trans.position += direct * speedMove;
	}
	void MoveRountCenter (Vector3 center, Vector3 direct) {
		trans.RotateAround (center, direct, SpeedRotation);
		trans.eulerAngles = Vector3.zero;
	}
}
