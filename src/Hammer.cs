/*
 * Gives the hammer to a player who lacks it, then removes the pickup.
 */
using UnityEngine;

public class Hammer : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D col){
			if (col.CompareTag ("Player") && !col.GetComponent<MarioController> ().isHammer) {
			col.GetComponent<MarioController>().OnHammer();
			Destroy(gameObject);
		}
		
	}
}
