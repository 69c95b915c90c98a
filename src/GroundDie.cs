/*
 * Kills the player on trigger contact, using the game manager's restart delay, after first moving
 * any sprite to the Default layer at order -5.
 */
using UnityEngine;

public class GroundDie : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D col){
			if (col.CompareTag ("Player")) {
			if(col.GetComponent<SpriteRenderer>()!=null){
				col.GetComponent<SpriteRenderer>().sortingOrder=-5;
				col.GetComponent<SpriteRenderer>().sortingLayerName="Default";
			}
				col.GetComponent<MarioController> ().PlayerDie (GameManager.instance.delayDieBeforeStartAgain);
			}
	}
}
