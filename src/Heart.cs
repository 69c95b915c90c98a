/*
 * On player contact, plays the hit-item sound, adds Score at this position, activates the gate if
 * one is assigned, and destroys itself.
 */
using UnityEngine;

public class Heart : MonoBehaviour {
	public GameObject gate;
	public int Score= 2000;
	
	void OnTriggerEnter2D(Collider2D col){
		if(col.CompareTag("Player")){
			SoundManager.instance.PlaySound(SoundManager.instance.hitItemSound,SoundManager.instance.volumeSound);
			GameManager.instance.UpdateScore(Score,transform.position);
			if (gate) {
				gate.SetActive (true);
			}
			Destroy(gameObject);
		}
	}
}
