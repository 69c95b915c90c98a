/*
 * When the player first touches this block, it switches to the hited sprite, shows the flower,
 * then bobs up half its height and back down, one step per physics tick, before calling the
 * flower's MoveUp. Because the trigger checks the current sprite against hited, later touches do
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Question : MonoBehaviour {
	public Vector3 stepMoveY = new Vector3(0, 0.1f, 0);
	private SpriteRenderer sp;
	public Sprite hited;
	public GameObject flower;
	private BoxCollider2D boxCollider2d;
	private float startPointY = 0, endPointY = 0;
	private Transform trans;

	private void Start() {
		sp = GetComponent<SpriteRenderer>();
		boxCollider2d = GetComponent<BoxCollider2D>();
		trans = transform;
		startPointY = trans.position.y;
		// Peak is half the block's own height above where it rests, wherever that is.
		endPointY = startPointY + 0.5f * boxCollider2d.bounds.size.y;
	}

	IEnumerator animMoveDown() {
		// With the default 0.1 step, the block can pass endPointY by up to one step, and the
		// downward loop can end at or just below startPointY.
		while (trans.position.y < endPointY) {
			trans.position += stepMoveY;
			yield return new WaitForFixedUpdate();
		}
		while (trans.position.y > startPointY) {
			trans.position -= stepMoveY;
			yield return new WaitForFixedUpdate();
		}
		flower.GetComponent<Flower>().MoveUp();
	}

	private void OnTriggerEnter2D(Collider2D col) {
		if (col.CompareTag("Player")) {
			if (sp.sprite != hited) {
				flower.SetActive(true);
				GetComponent<Animator>().enabled = false;
				sp.sprite = hited;
				StartCoroutine(animMoveDown());
			}
		}
	}
}
