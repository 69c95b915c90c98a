/*
 * When the player enters this trigger, the code freezes them by turning off their collider,
 * controller, animation and physics, and moves their renderer behind the scenery. It snaps them to
 * the gate's x, and a coroutine then lowers them 0.01 units per frame until EndPoint. Once there,
 * it plays the win sound, stops the sound manager's own audio source and completes the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GatePassLevel : MonoBehaviour {

	private float EndPoint;
	private bool haveScore;

	public int Score= 5000;

	void OnTriggerEnter2D(Collider2D col){
		if(col.CompareTag("Player")){
			col.enabled=false;
			// Worked example: y 2, spriteBound.y 0.5 and scale 2 give 2 - 1 - 0.05 = 0.95.
			EndPoint=col.transform.position.y-col.GetComponent<MarioController>().spriteBound.y*col.transform.localScale.x-0.05f;
			col.GetComponent<MarioController>().enabled =false;
			if(col.GetComponent<SpriteRenderer>()!=null){
				col.GetComponent<SpriteRenderer>().sortingLayerName="Background";	
				col.GetComponent<SpriteRenderer>().sortingOrder=-1;	
				col.GetComponent<Animator>().enabled=false;
			}
			if(col.GetComponent<MeshRenderer>()!=null){
				col.GetComponent<MeshRenderer>().sortingLayerName="Background";	
				col.GetComponent<MeshRenderer>().sortingOrder=-1;	
				col.GetComponent<Spine.Unity.SkeletonAnimation>().enabled=false;
			}
			// haveScore makes the score award happen once, even if the trigger fires again.
			if(!haveScore){
				haveScore=true;
				GameManager.instance.UpdateScore(Score,transform.position);
			}
			col.transform.position = new Vector3(transform.position.x,col.transform.position.y,col.transform.position.z);
			col.GetComponent<Rigidbody2D>().isKinematic=true;
			col.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
		
			StartCoroutine (effectPasslevel(col.gameObject));
		}
	}

	IEnumerator effectPasslevel(GameObject player){

			while (player.transform.position.y > EndPoint) {

			player.transform.position = new Vector3 (player.transform.position.x, player.transform.position.y - 0.01f, player.transform.position.z);
				yield return new WaitForEndOfFrame ();
			}

		SoundManager.instance.PlaySound(SoundManager.instance.winSound,SoundManager.instance.volumeSound);
		SoundManager.instance.GetComponent<AudioSource>().Stop();
		GameManager.instance.LevelCompleted();

	}
}
