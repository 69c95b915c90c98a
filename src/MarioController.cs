/*
 * Drives the player character. Each frame, Update reads the arrow keys and space, sets speed on
 * sliding ground, probes for ladders and ground with casts, and moves the body on a ladder. It
 * then derives an integer animState, which goes both to an Animator parameter and, through
 * UpdateChangeAnimSpine, to a Spine animation. FixedUpdate turns off Player–Ground layer
 * collisions while a linecast across the head markers hits ground. Death runs PlayerDie, then an
 * optional spin-and-shrink and EffectDie, then StartAgain through iTween's oncomplete; StartAgain
 * spends a life and either respawns with timed invisibility or ends the game. Touching an object
 * tagged "Ball" starts the move coroutine, which shifts the player sideways while on ground.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Spine.Unity;
using Spine;

public class MarioController : MonoBehaviour {

	SkeletonAnimation skeletonAnimation;
	/// <summary>
	/// Cached from SkeletonAnimation in Start and left null when the object has none, so every
	/// Spine path checks skeletonAnimation first.
	/// </summary>
	public Spine.AnimationState spineAnimationState;
	public Skeleton skeleton;
	public Spine.Animation current;
	[SpineAnimation]
	public string idleAnimationName;
	[SpineAnimation]
	public string walkAnimationName;
	[SpineAnimation]
	public string dieAnimationName;
	[SpineAnimation]
	public string jumpAnimationName;
	[SpineAnimation]
	public string hammerIdleAnimationName;
	[SpineAnimation]
	public string hammerRunAnimationName;
	[SpineAnimation]
	public string climbAnimationName;

	private Animator anim;
	private Rigidbody2D rgbd;
	public float maxSpeed = 1.2f;
	public float speed = 1.2f;
	/// <summary>
	/// Floor that speed decays to on sliding ground once walking stops; climbing on sliding ground
	/// also sets speed to it.
	/// </summary>
	public float staticSpeed;
	/// <summary>
	/// Per-frame decrease of speed on sliding ground; acceleration uses twice this. With 0.01,
	/// maxSpeed 1.2 and staticSpeed 0, reaching full speed takes 60 frames and coasting to rest
	/// takes 120.
	/// </summary>
	public float stepChangeSpeed = 0.01f;
	public float jumpSpeed = 10;
	public float maxDistanceJump = 2;
	/// <summary>
	/// Unscaled width and height used by the ground and ladder probes, multiplied by scalePlayer
	/// wherever it is used.
	/// </summary>
	public Vector2 spriteBound = new Vector2 (0.375f, 0.5f);
	public bool canSlide;
	public bool isOnGround;
	public LayerMask groundLayer;
	public float startJumpPosition;
	public bool canClimb;
	/// <summary>
	/// Set in Start to half the scaled height: with scale 1 and spriteBound.y 0.5 it is 0.25, so
	/// the ground rays reach 0.125 below the pivot.
	/// </summary>
	public Vector3 bottomPosition;
	/// <summary>
	/// 1 up, -1 down, 0 none; set on key press by UpControl or DownControl, and cleared by
	/// CancelClimb or by Update when no ladder is detected.
	/// </summary>
	public int dirClimb;
	private Collider2D ladder;
	bool jumping;

	float scalePlayer;

	/// <summary>
	/// Animation code shared by both animation systems: 0 idle, 1 walk, 2 airborne, 3 climb, 4 die,
	/// 5 hammer idle, 6 hammer run. Update recomputes it every frame.
	/// </summary>
	int animState;

	public float maxTimeHammer = 10;
	public bool playerDead;
	Vector3 startPoint;
	/// <summary>
	/// Flipped by every ActiveHammerCollier call, and the hammer collider follows it. Update sets
	/// it true just before that call, so the toggle turns the collider off.
	/// </summary>
	private bool activeHammer = true;
	public float timeInvisible = 5f;
	private Renderer rd;
	public Transform topCheckTop;
	public Transform topCheckBottom;
	public bool canJumpIgnoreGround;
	public bool isHammer;
	bool canClimFinish = false;
	bool walking;
	Vector2 saveDirect = Vector2.zero;
	float directX;
	MeshRenderer mrd;
	public GameObject colliderHammer;
	Transform parent;
	bool invisible;
	public GameObject invisibleEffect;
	public bool canMoveX;
	/// <summary>
	/// Minimum gap in seconds between step or climb sounds, enforced through countTime.
	/// </summary>
	float timePlayWalkSound = 0.2f;

	int directMove = 1;

	WaitForSeconds wait = new WaitForSeconds(0.02f);
    bool groundLeft;
    bool groundMid;
    bool groundRight;
    /// <summary>
    /// Time.time after which the next walk or climb sound may play; walking and climbing share it.
    /// </summary>
    float countTime;
    /// <summary>
    /// Zero means not riding a belt; the collision handlers start the ride coroutine only while it
    /// is zero, and the ride sets it back to zero when it ends, so only one runs at a time.
    /// </summary>
    float speedMove;
    IEnumerator ride;

    ColliderBangtruyen colliderBangTruyen;

    // Use this for initialization
    void Start () {
		skeletonAnimation = GetComponent<SkeletonAnimation> ();
		if (skeletonAnimation != null) {
			spineAnimationState = skeletonAnimation.AnimationState;
			skeleton = skeletonAnimation.Skeleton;
		}
		rd = GetComponent<Renderer> ();
		mrd = GetComponent<MeshRenderer> ();
		startPoint = transform.position;
		// The absolute X scale is the base size. Walk sets facing through the sign of X, and the
		// death tweens scale to and from this value.
		scalePlayer = Mathf.Abs (transform.localScale.x);
		bottomPosition = new Vector3 (0, scalePlayer * spriteBound.y * 0.5f, 0);
		anim = GetComponent<Animator> ();
		rgbd = GetComponent<Rigidbody2D> ();

		parent = transform.parent;
	}
	/// <summary>
	/// Looks up the named animation and sets it on track 0 only when a different one is current
	/// there. Calling it every frame therefore doesn't restart a looping animation, and loop and
	/// timeScale change only on a switch.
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
	void UpdateChangeAnimSpine () {
		// Once dead, the die animation wins over whatever state Update computed.
		if (playerDead)
			animState = 4;
		switch (animState) {
			case 0:
				SwicthAnimation (idleAnimationName, true, 1f);
				break;
			case 1:
				SwicthAnimation (walkAnimationName, true, 2f);
				break;
			case 2:
				SwicthAnimation (jumpAnimationName, false, 10);
				break;
			case 3:
				SwicthAnimation (climbAnimationName, true, 0.5f);
				// The climb pose advances only while moving on the ladder; with no direction,
				// timeScale 0 freezes it. This replaces the 0.5 passed on the line above.
				if (dirClimb != 0)
					skeletonAnimation.timeScale = 0.6f;
				else
					skeletonAnimation.timeScale = 0f;
				break;
			case 4:
				SwicthAnimation (dieAnimationName, false, 0.2f);
				break;
			case 5:
				SwicthAnimation (hammerIdleAnimationName, true, 2f);
				// Runs on every Update frame in this state, so the hammer collider's active state
				// alternates from frame to frame while in states 5 or 6.
				ActiveHammerCollier ();
				break;
			case 6:
				SwicthAnimation (hammerRunAnimationName, true, 2f);
				ActiveHammerCollier ();
				break;
			default:
				break;
		}
	}

	void FixedUpdate () {
		// The hit result is also read by climb, where it marks a climb as finishable.
		canJumpIgnoreGround = Physics2D.Linecast(topCheckTop.position, topCheckBottom.position, groundLayer);
        // IgnoreLayerCollision applies to the two layers as a whole, not to this object alone.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Ground"), canJumpIgnoreGround);
    }
	// Update is called once per frame
	void Update () {
		// Order matters. Input comes first, then the slide speed, the ladder and ground probes,
		// the climb and animState, and the hammer override comes last; an animState set by
		// CancelWalk or climb can be overwritten further down.
		KeyboardControl ();
		// Falling off screen below the camera kills with delay 0, which takes the immediate
		// respawn path.
		if (!rd.IsVisibleFrom (Camera.main) & !playerDead) {
				if (transform.position.y < Camera.main.transform.position.y)
					PlayerDie (0);
		}

		// On sliding ground, speed eases toward maxSpeed while walking and toward staticSpeed
		// otherwise. Velocity is re-applied along the last directX, so the player keeps gliding
		// after the keys are released.
		if (canSlide && isOnGround)
        {
			if (!walking) {
				if (speed > staticSpeed)
					speed -= stepChangeSpeed;
				if (speed < staticSpeed)
					speed = staticSpeed;
			} else {
				if (speed < maxSpeed)
					speed += 2 * stepChangeSpeed;
				if (speed > maxSpeed)
					speed = maxSpeed;
			}
			rgbd.velocity = new Vector2 (directX * speed, rgbd.velocity.y);
		}
        else
        {
			// Off sliding ground, speed snaps straight back to maxSpeed.
			speed = maxSpeed;
		}
		// Also sets canClimb as a side effect, which climb and the checks below rely on this
		// frame.
		ladder = FindLadderInDirection (dirClimb);
		CheckGround ();
		 
		climb ();
		
		// On ground, moving faster than 0.2 shows walk only while walking is set. Next to a ladder
		// with a climb direction and no horizontal motion, the 3 set by climb is kept. In the air
		// without a ladder the state is airborne; on a ladder, horizontal motion shows walk.
		if (isOnGround)
        {
			if (Mathf.Abs (rgbd.velocity.x) > 0.2f) {
				if (walking)
					animState = 1;
				else
					animState = 0;
			} else if (canClimb == false)
				animState = 0;
			else if (dirClimb == 0)
				animState = 0;
		}
        else if (canClimb == false)
        {
			animState = 2;
		}
        else
        {
			if (rgbd.velocity.x != 0)
				animState = 1;
			else
				animState = 3;
		} 
		
		// Out of ladder range, a mid-air climb is halted and the Animator paused, the direction
		// cleared, and dynamic physics restored once the climb was marked finished or the player
		// is on ground.
		if (canClimb == false) {
			if (dirClimb != 0 && !isOnGround) {
				rgbd.velocity = Vector2.zero;
				if (anim)
					anim.enabled = false;
			}
			dirClimb = 0;
			if (canClimFinish || isOnGround) {
				ActiveisKinematic ();
				canClimFinish = false;
			}
		}
		// The hammer swaps walk and idle for hammer run and hammer idle. In any other case the
		// collider is forced off.
		if (isHammer) {
			if (animState == 1)
				animState = 6;
			else if (animState == 0)
				animState = 5;
			else {
				activeHammer = true;
				ActiveHammerCollier ();
			}
		} else {
			activeHammer = true;
			ActiveHammerCollier ();
		}

		if (anim) {
			// Writes the parameter only when its value changes.
			if (anim.GetInteger("MarioState") != animState)
        	    anim.SetInteger ("MarioState", animState);
		}

		if (skeletonAnimation) {
			UpdateChangeAnimSpine ();
		}
    }

	/// <summary>
	/// climb sets the body kinematic; this returns it to dynamic physics.
	/// </summary>
	public void ActiveisKinematic () {
		rgbd.isKinematic = false;
	}

	/// <summary>
	/// Releases are handled before presses and held keys, so within one frame a release cancels
	/// first and a held key then re-applies. Holding both arrows calls Walk twice, and the
	/// right-hand call wins.
	/// </summary>
	void KeyboardControl()
    {
        #region Keyboard button
        if (Input.GetKeyUp (KeyCode.LeftArrow))
            CancelWalk ();
        if (Input.GetKeyUp (KeyCode.RightArrow))
            CancelWalk ();

		if (Input.GetKeyUp (KeyCode.UpArrow))
            CancelClimb ();
        if (Input.GetKeyUp (KeyCode.DownArrow))
            CancelClimb ();

        if (Input.GetKeyDown (KeyCode.Space))
			Jump ();

		if (Input.GetKey (KeyCode.LeftArrow))
			Walk (true);
		if (Input.GetKey (KeyCode.RightArrow))
			Walk (false);
        
        if (Input.GetKeyDown (KeyCode.UpArrow))
            UpControl ();
        if (Input.GetKeyDown (KeyCode.DownArrow))
            DownControl ();
        #endregion
    }

	public void OnHammer () {
		isHammer = true;
		// Each call schedules one more DisableHammer, and earlier pending ones stay scheduled, so
		// the earliest one ends hammer mode.
		Invoke ("DisableHammer", maxTimeHammer);
	}

	void DisableHammer () {
		isHammer = false;
		animState = 0;
    }

    public void UpControl()
    {
        dirClimb = 1;
	}
    public void DownControl()
    {
        dirClimb = -1;
	}

	/// <summary>
	/// Casts three downward rays of length bottomPosition.y * 0.5, from the pivot and from both
	/// horizontal edges; any hit counts as ground. With scale 1, the edges sit 0.1875 either side
	/// of the centre.
	/// </summary>
	void CheckGround () {
		Vector3 basePosition = transform.position;
		Vector3 leftEdge = transform.position + new Vector3(-0.5f * scalePlayer * spriteBound.x, 0 ,0);
		Vector3 rightEdge = transform.position + new Vector3(0.5f * scalePlayer * spriteBound.x, 0 ,0);
		
		groundMid = Physics2D.Raycast (basePosition, new Vector2 (0, -1), bottomPosition.y * 0.5f, groundLayer);
        groundLeft = Physics2D.Raycast(leftEdge, new Vector2(0, -1), bottomPosition.y * 0.5f, groundLayer);
        groundRight =  Physics2D.Raycast (rightEdge, new Vector2 (0, -1), bottomPosition.y * 0.5f, groundLayer);

		if (groundMid || groundLeft || groundRight)
			isOnGround = true;
		else {
			isOnGround = false;
		}
	}
	

	void climb()
    {
		if (playerDead)
			return;
        // Makes the body kinematic and moves it vertically at half maxSpeed (0.6 with the default
        // 1.2). The climb sound plays no more often than timePlayWalkSound allows.
        if (canClimb && dirClimb != 0){

            if (canJumpIgnoreGround)
            {
                canClimFinish = true;
            }
			rgbd.isKinematic = true;
            animState = 3;
            if (anim)
                anim.enabled = true;
            rgbd.velocity = new Vector2(0, dirClimb * maxSpeed * 0.5f);
            if (countTime < Time.time) {
                countTime = Time.time + timePlayWalkSound;
                SoundManager.instance.PlaySoundUnlimit (SoundManager.instance.climbSound, SoundManager.instance.volumeSound);
            }
            if (canSlide) {
				speed = staticSpeed;
			}
        }
    }

    /// <summary>
    /// Pauses the Animator so the climb pose holds; the body stays kinematic until Update or Walk
    /// restores physics.
    /// </summary>
    public void CancelClimb()
    {
        rgbd.velocity = Vector2.zero;
        if (anim)
            anim.enabled = false;
		dirClimb = 0;
	}
    /// <summary>
    /// Faces by the sign of the X scale and sets horizontal velocity to plus or minus speed,
    /// keeping the vertical velocity. The step sound plays only on ground. On a ladder the body
    /// stays kinematic.
    /// </summary>
    public void Walk(bool goLeft)
    {
		if (playerDead)
			return;
		walking = true;
        if (goLeft)
        {
			this.transform.localScale = new Vector2(-scalePlayer, scalePlayer);
			directX = -1;
			rgbd.velocity = new Vector2 (directX * speed, rgbd.velocity.y);
        }
        else
        {
			this.transform.localScale = new Vector2(scalePlayer, scalePlayer);
			directX = 1;
			rgbd.velocity = new Vector2 (directX * speed, rgbd.velocity.y);
        }
        if (anim)
            anim.enabled = true;
        if (countTime < Time.time && isOnGround) {
            countTime = Time.time + timePlayWalkSound;
            SoundManager.instance.PlaySoundUnlimit (SoundManager.instance.moveSound, SoundManager.instance.volumeSound);
        }
		if (!canClimb)
			ActiveisKinematic ();
	}

    public void CancelWalk()
    {
		// On sliding ground, velocity and directX are kept, so Update goes on coasting while it
		// decays speed.
		if (!canSlide) {
			rgbd.velocity = new Vector2 (0, rgbd.velocity.y);
			directX = 0;
		}
		animState = 0;
		walking = false;
    }

    void CancelJump()
    {
            animState = 0;
    }

    public void Jump()
    {
		if (playerDead)
			return;
        // Only from ground; the horizontal velocity is kept.
        if (isOnGround)
        {
            SoundManager.instance.PlaySound (SoundManager.instance.jumpSound, SoundManager.instance.volumeSound);
            rgbd.velocity = new Vector2 (rgbd.velocity.x, jumpSpeed);
        }
    }

    private Collider2D FindLadderInDirection(int dir)
    {
		// With scale 1, canClimb comes from a 0.125-long linecast from the pivot along dir against
		// the Ladder layer. The returned collider comes from a separate 0.265-long ray starting
		// 0.25 above the pivot.
		canClimb = Physics2D.Linecast(this.transform.position, this.transform.position + new Vector3(0, dir, 0) * (bottomPosition.y * 0.5f), 1 << LayerMask.NameToLayer("Ladder"));
		return Physics2D.Raycast(this.transform.position + bottomPosition, new Vector2(0, dir), bottomPosition.y + 0.015f, 1 << LayerMask.NameToLayer("Ladder")).collider;
	}

	public void PlayerDie (float timeDelay) {
		// Ignored while already dead, while invisible after a respawn, or once the level is
		// complete.
		if (playerDead)
			return;
		if (invisible)
			return;
		if (GameManager.instance.levelComplete)
			return;
        playerDead = true;
		rgbd.isKinematic = true;
		SoundManager.instance.StopAllMusic ();
	    SoundManager.instance.PlaySound (SoundManager.instance.dieSound, SoundManager.instance.volumeSound);
		speed = 0;
		rgbd.velocity = Vector2.zero;
		walking = false;
		isHammer = false;
		CancelInvoke ("DisableHammer");
		if (anim) {
			anim.enabled = true;
			anim.SetTrigger ("Death");
		}
		if (skeletonAnimation)
			animState = 4;
		// timeDelay only picks the path; its value sets no timing. Above zero, the player tilts to
		// 30 degrees over 0.5 s, shrinks to zero from 0.6 s, and EffectDie respawns it at 1 s.
		// Otherwise it regrows at startPoint at once.
		if (timeDelay > 0) {
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0, "to", 30f, "time", 0.5f, "onupdate", (System.Action<System.Object>)((p) => {
				transform.eulerAngles = new Vector3 (0, 0, (float)p);
			})));
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", scalePlayer, "to", 0, "time", 0.5f, "delay", 0.6f, "onupdate", (System.Action<System.Object>)((p) => {
				transform.localScale = (float)p * Vector2.one;
			})));
			Invoke ("EffectDie", 1f);
		} else {
			transform.position = startPoint;
			transform.localScale = Vector2.zero;
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0, "to", scalePlayer, "time", 0.5f, "onupdate", (System.Action<System.Object>)((p) => {
				transform.localScale = (float)p * Vector2.one;
			}), "oncomplete", "StartAgain"));
		}
	}
	/// <summary>
	/// Resets rotation and position, then grows from zero to scalePlayer over 0.5 s; StartAgain
	/// runs on completion.
	/// </summary>
	public void EffectDie () {
		transform.eulerAngles = Vector3.zero;
		transform.position = startPoint;
		transform.localScale = Vector2.zero;
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0, "to", scalePlayer, "time", 0.5f, "onupdate", (System.Action<System.Object>)((p) => {
			transform.localScale = (float)p * Vector2.one;
		}), "oncomplete", "StartAgain"));
	}

    public void StartAgain()
    {
        // UpdateLife runs first, so Life below is the count after it.
        GameManager.instance.UpdateLife();
        // Respawns when lives remain or MODEPLAY is 2. With no lives and MODEPLAY 0, the game-over
        // branch runs. In any other case nothing happens and playerDead stays true.
        if (GameManager.instance.Life > 0 || StaticStrings.MODEPLAY == 2) 
        {
			invisible = true;
			invisibleEffect.SetActive (true);
			Invoke ("DisableInvisble", timeInvisible);
			if (anim) {
				GetComponent<SpriteRenderer>().sortingOrder = 0;
				GetComponent<SpriteRenderer>().sortingLayerName = "Player";
				anim.Rebind();
				anim.SetInteger("MarioState", 0);
			}
			if (mrd) {
				mrd.sortingOrder = 0;
				mrd.sortingLayerName = "Player";
			}
			animState = 0;
            transform.position = startPoint;
			rgbd.isKinematic = false;
            SoundManager.instance.PlayClip(SoundManager.instance.themeMusicPlay);
			// Sliding levels restart from rest, so speed builds up again from zero.
			if (!canSlide)
				speed = maxSpeed;
			else 
				speed = 0;
			directX = 0;
            rgbd.velocity = Vector2.zero;
            playerDead = false;
		} else if (StaticStrings.MODEPLAY == 0) {
			SoundManager.instance.StopAllMusic ();
			SoundManager.instance.PlaySound (SoundManager.instance.gameOverSound, SoundManager.instance.volumeSound);
            // The rating prompt shows until the RATED preference is non-zero; after that the video
            // offer shows instead.
            if (PlayerPrefs.GetInt(StaticStrings.RATED, 0) == 0)
			    GameManager.instance.ShowRate();
            else
                GameManager.instance.AskVideo();
		}
	}
	void DisableInvisble () {
		invisible = false;
		invisibleEffect.SetActive (false);
	}
    void ResetLevel()
    {
        GameManager.instance.Restart();
	}
	public void PlayerBound () {
		// Launches upward at three quarters of jumpSpeed (7.5 with the default 10), with no ground
		// check.
		rgbd.velocity = new Vector2 (rgbd.velocity.x, 0.75f*jumpSpeed);
	}

	public void ActiveHammerCollier () {
		activeHammer = !activeHammer;
		colliderHammer.SetActive (activeHammer);

	}

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.CompareTag ("Ball") && speedMove == 0) {
			colliderBangTruyen = col.gameObject.GetComponent<ColliderBangtruyen> ();
            speedMove = colliderBangTruyen.speedMove;
            directMove = colliderBangTruyen.directMove;
            ride = move();
            StartCoroutine(ride);
        }
		// Invisibility is cleared and its timer cancelled first, so this contact kills even right
		// after a respawn.
		if (col.gameObject.CompareTag ("Finish"))
        {
			invisible = false;
			CancelInvoke ("DisableInvisble");
			PlayerDie (0);
        }
    }
    void OnCollisionStay2D(Collision2D col)
    {
		if (col.gameObject.CompareTag ("Ball") && speedMove == 0) {
			colliderBangTruyen = col.gameObject.GetComponent<ColliderBangtruyen> ();
			speedMove = colliderBangTruyen.speedMove;
			directMove = colliderBangTruyen.directMove;
			ride = move ();
			StartCoroutine (ride);
		}
    }
    void OnCollisionExit2D(Collision2D col)
    {
		// The ride stops at once, so a contact that begins again before its next pass starts the
		// only ride.
		if (col.gameObject.CompareTag ("Ball") ) {
			speedMove = 0;
			StopCoroutine (ride);
		}
    }
	IEnumerator move () {
		while (speedMove > 0 && isOnGround) {
            // Re-reads the direction from the stored ColliderBangtruyen on each 0.02 s pass, so a
            // direction change applies during the ride.
            directMove = colliderBangTruyen.directMove;
            transform.position += directMove * speedMove * Vector3.right;
			yield return wait;
		}
		// Off the ground (landing from a jump, or jumping away) the ride ends; zero lets the next
		// contact start it again.
		speedMove = 0;
	}
}
