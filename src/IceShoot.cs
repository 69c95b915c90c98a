using UnityEngine;

/// <summary>
/// Ice that stays kinematic until the hero passes under it within distanceX and distanceY, then
/// falls.
/// </summary>
public class IceShoot : MonoBehaviour {

	private Rigidbody2D rgbd;
	private Transform trans;
	private MarioController player;
	private Renderer rd;

	public float distanceX;
	public float distanceY;

	// Use this for initialization
	void Start () {
		player = FindObjectOfType<MarioController> ();
		rgbd = GetComponent<Rigidbody2D> ();
		trans = transform;
		rd = GetComponent<Renderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Destroyed once it has dropped out of the main camera's view; hanging ice stays until it
		// drops.
		if (!rgbd.isKinematic && !rd.IsVisibleFrom(Camera.main)) {
			Destroy (gameObject);
		} 		
		if (rgbd.isKinematic) {
			// Only drops while the hero is below it.
			if (trans.position.y > player.transform.position.y) {
				if (Mathf.Abs (trans.position.y - player.transform.position.y) < distanceY) {
					if (Mathf.Abs (trans.position.x - player.transform.position.x) < distanceX) {
						rgbd.isKinematic =false;
						SoundManager.instance.PlaySound(SoundManager.instance.IceDrop,SoundManager.instance.volumeSound);
					}
				}
			}
		}
	}

/// <summary>
/// Any hit removes the ice; the hero dies, layer 8 stops it, and enemies are killed by it.
/// </summary>
void OnTriggerEnter2D(Collider2D col){
		if (col.CompareTag ("Player")) {
			col.GetComponent<MarioController> ().PlayerDie (GameManager.instance.delayDieBeforeStartAgain);
			Destroy (gameObject);
		}
		if (col.gameObject.layer == 8) {
			Destroy (gameObject);
		}
		if (col.CompareTag ("Enemy")) {
			col.GetComponent<EnemyControllerBase> ().EnemyDieByIceShoot ();
			Destroy (gameObject);
		}
	}
}
