using UnityEngine;

/// <summary>
/// A barrel the boss throws: it shows faceFront until released and baseSpritel after. Once
/// released it keeps rolling at the speed it was thrown with, turning back at walls, spins while
/// canRotation, may drop down a ladder it rolls over while canDropAtLadder, and falls through the
/// ground while canIgnoreLayerGround. It kills the hero it hits and is smashed for points by the
/// hammer.
/// </summary>
public class Barel : MonoBehaviour
{
	public Sprite faceFront;
	public Sprite baseSpritel;
	public bool canRotation;
	public bool canDropAtLadder;
	public bool canIgnoreLayerGround;
	public int Score = 300;
	public float spinSpeed = 360f;

	Rigidbody2D rgbd;
	Collider2D col;
	float rollSpeed;
	int directMove;
	bool droping;
	Collider2D checkedLadder;

	void Awake()
	{
		rgbd = GetComponent<Rigidbody2D>();
		col = GetComponent<Collider2D>();
	}

	void FixedUpdate()
	{
		if (rgbd.isKinematic)
		{
			return;
		}
		// The speed it was thrown with is kept; a wall only turns it round.
		if (rollSpeed == 0)
		{
			rollSpeed = Mathf.Abs(rgbd.velocity.x);
		}
		if (rgbd.velocity.x != 0 && !droping)
		{
			directMove = rgbd.velocity.x > 0 ? 1 : -1;
			rgbd.velocity = new Vector2(directMove * rollSpeed, rgbd.velocity.y);
		}
		if (canDropAtLadder && !droping)
		{
			CheckLadder();
		}
	}

	void Update()
	{
		if (canRotation && !rgbd.isKinematic)
		{
			transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z - directMove * spinSpeed * Time.deltaTime);
		}
	}

	/// <summary>
	/// A ladder going down from the floor under the barrel is rolled for once: one time in two the
	/// barrel drops through that floor down the ladder.
	/// </summary>
	void CheckLadder()
	{
		float bottom = col.bounds.extents.y;
		Collider2D ladder = Physics2D.Linecast(transform.position, transform.position + new Vector3(0, -2 * bottom, 0), 1 << LayerMask.NameToLayer("Ladder")).collider;
		if (ladder == null || ladder == checkedLadder || ladder.bounds.max.y > transform.position.y || Mathf.Abs(ladder.bounds.center.x - transform.position.x) > bottom)
		{
			return;
		}
		checkedLadder = ladder;
		RaycastHit2D ground = Physics2D.Raycast(transform.position, Vector2.down, 2 * bottom, 1 << LayerMask.NameToLayer("Ground"));
		if (ground && Random.Range(0, 2) == 0)
		{
			droping = true;
			Physics2D.IgnoreCollision(col, ground.collider);
			transform.position = new Vector3(ladder.bounds.center.x, transform.position.y, transform.position.z);
			rgbd.velocity = Vector2.zero;
		}
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			other.gameObject.GetComponent<MarioController>().PlayerDie(GameManager.instance.delayDieBeforeStartAgain);
		}
		if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
		{
			if (canIgnoreLayerGround)
			{
				Physics2D.IgnoreCollision(col, other.collider);
			}
			else if (droping)
			{
				// Back on a floor below the ladder it rolls on the other way.
				droping = false;
				directMove = -directMove;
				rgbd.velocity = new Vector2(directMove * rollSpeed, rgbd.velocity.y);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Hammer"))
		{
			GameManager.instance.UpdateScore(Score, transform.position);
			Destroy(gameObject);
		}
	}
}
