/*
 * Controls a Spine-animated enemy that walks in the direction it faces, which is the sign of
 * localScale.x, and turns around when a line to groundCheck finds no ground. With fireEnemyAI set,
 * it also looks for ladders above and below, climbs each newly seen ladder with about a 20%
 * chance, and turns at random intervals. Player contact arrives through TriggerEnter2D and
 * TriggerStay2D: a player high enough above the box top kills the enemy, otherwise the player dies
 * and the enemy pauses. A dead enemy either revives after timeRetateEnemy or is destroyed, and
 * Update does nothing while enemyDie is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class EnemyControllerBase : MonoBehaviour
{
    #region Calculate time and play anim Spine
    SkeletonAnimation skeletonAnimation;
    public Spine.AnimationState spineAnimationState;
    public Spine.Skeleton skeleton;
    public Spine.Animation current;

    [SpineAnimation]
    public string idleAnimationName;

    [SpineAnimation]
    public string walkAnimationName;

    [SpineAnimation]
    public string dieAnimationName;
    #endregion

    public float speedMove = 0.3f;
    public Transform groundCheck;
    public bool canFlip;

    /// <summary>
    /// Start-time speed, restored by RestartSpeed after PlayerDie sets speedMove to zero.
    /// </summary>
    float backupSpeedMove;

    Rigidbody2D rgbd;
    BoxCollider2D boxCollider;


    Animator anim;

    public bool enemyDie;

    public bool canJumpDie = true;
    public bool canRestateEnemy;
    public float timeRetateEnemy = 3f;

    public bool canClimbLadder;
    public bool fireEnemyAI;
    public int maxTimeCheckRandomChangeDirectMove = 10;
    public int minTimeCheckRandomChangeDirectMove = 5;

    Collider2D ladderUp, ladderDown;
    /// <summary>
    /// The last ladders already rolled for, so each ladder gets one climb chance until a different
    /// ladder is seen.
    /// </summary>
    Collider2D CheckedladderUp, CheckedladderDown;
    Vector3 boundCheck;
    /// <summary>
    /// 1 while climbing up, -1 while climbing down, 0 while walking.
    /// </summary>
    int dirClimb;
    public int EnemyDieScore = 100;

    /// <summary>
    /// Set while the player is inside this object's trigger, so the score below is given once per
    /// entry.
    /// </summary>
    bool haveHit = false;
    private void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        if (skeletonAnimation != null)
        {
            spineAnimationState = skeletonAnimation.AnimationState;
            skeleton = skeletonAnimation.Skeleton;
        }

        backupSpeedMove = speedMove;

        rgbd = GetComponent<Rigidbody2D>();
        boxCollider = GetComponent<BoxCollider2D>();

        anim = GetComponent<Animator>();

        if(fireEnemyAI)
        {
            // The ladder probe offset is the circle radius scaled by the size of the x scale, so an
            // enemy placed facing left probes upward from above its centre too.
            boundCheck = new Vector3(0f, GetComponent<CircleCollider2D>().radius * Mathf.Abs(transform.localScale.x), 0f);
            StartCoroutine(RandomChangeDirect());
        }

    }

    void SwicthAnimation(string anim, bool loop, float speed)
    {
        if (!skeletonAnimation)
        {
            return;
        }

        current = skeletonAnimation.skeleton.data.FindAnimation(anim);
        // Only switches when track 0 plays a different animation, so calling this every frame does
        // not restart it.
        if (spineAnimationState.GetCurrent(0).Animation != current)
        {
            spineAnimationState.SetAnimation(0, anim, loop);
            skeletonAnimation.loop = loop;
            skeletonAnimation.timeScale = speed;
        }

    }

    void Update()
    {
        if (enemyDie) return;

        // canFlip is true while the line from the centre to groundCheck touches the Ground layer.
        canFlip = Physics2D.Linecast(transform.position, groundCheck.position, 1 << LayerMask.NameToLayer("Ground"));

        if (!canFlip && dirClimb == 0)
        {
            // Turns only when not falling (vertical speed 0 or upward) and not climbing.
            if (rgbd.velocity.y >= 0)
            {
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
        }

        if(!fireEnemyAI)
        {
            // Sets the whole velocity, so vertical speed becomes 0 each frame. Speed scales with
            // localScale.x: a scale of -0.5 and speedMove 0.3 give a velocity of -0.15.
            rgbd.velocity = Vector2.right * transform.localScale.x * speedMove;
        }

        if (fireEnemyAI)
        {
            #region AI for enemy fire

            ladderUp = FindLadderInDirection(1);
            // Comparing with the stored collider stops the same ladder from being rolled for on
            // every frame.
            if (ladderUp != null && CheckedladderUp != ladderUp)
            {
                CheckedladderUp = ladderUp;
                // i < 20 covers 0..19 of 0..100, so 20 of 101 values start a climb, and x then
                // snaps to the ladder's centre.
                int i = Random.Range(0, 101);
                if (i < 20)
                {
                    Climb(1);
                    transform.position =  new Vector3(ladderUp.transform.position.x,transform.position.y,transform.position.z);
                }
            }
            ladderDown = FindLadderInDirection(-1);
            if (ladderDown != null && CheckedladderDown != ladderDown)
            {
                CheckedladderDown = ladderDown;
                int i = Random.Range(0, 101);
                if (i < 20)
                {
                    Climb(-1);
                    transform.position = new Vector3(ladderDown.transform.position.x, transform.position.y, transform.position.z);
                }
            }
            if (dirClimb != 0)
            {
                // Climbing moves straight up or down at half the walking speed.
                rgbd.velocity = Vector2.up * dirClimb * speedMove * 0.5f;
            }
            else
            {
                rgbd.velocity = Vector2.right * transform.localScale.x * speedMove;
            }
            // && binds before ||: an upward climb ends when neither probe finds a ladder, a
            // downward one ends when none is below, and gravity then returns.
            if (dirClimb == 1 && ladderUp == null && ladderDown == null || 
                dirClimb == -1 && ladderDown == null)
            {
                rgbd.isKinematic = false;
                dirClimb = 0;
            }
            #endregion
        }

    }

    void Climb(int dir)
    {
        // A climb already under way is not replaced.
        if (dirClimb != 0) return;
        rgbd.velocity = Vector2.zero;
        dirClimb = dir;
        // Kinematic turns gravity off, so the set velocity alone moves the enemy on the ladder.
        rgbd.isKinematic = true;
    }

    /// <summary>
    /// dir 1 casts 0.07 upward, starting 2*boundCheck above the centre; dir -1 casts 0.07 downward
    /// from the centre; any other dir returns null.
    /// </summary>
    Collider2D FindLadderInDirection(int dir)
    {
        Collider2D temp = null;
        if (dir == 1)
        {
            temp = Physics2D.Raycast(transform.position + 2 * dir * boundCheck, new Vector2(0, dir), 0.07f, 1 << LayerMask.NameToLayer("Ladder")).collider;
        }
        else if (dir == -1)
        {
            temp = Physics2D.Raycast(transform.position, new Vector2(0, dir), 0.07f, 1 << LayerMask.NameToLayer("Ladder")).collider;
        }
        return temp;
    }
    Collider2D FindGroundInDirection(int dir)
    {
        // Casts 0.015 along dir, starting boundCheck away from the centre, on the Ground layer.
        return Physics2D.Raycast(transform.position + dir * boundCheck, new Vector2(0, dir), 0.015f, 1 << LayerMask.NameToLayer("Ground")).collider;
    }
    IEnumerator RandomChangeDirect()
    {
        // Int Random.Range excludes the max, so the defaults give a whole-second wait of 5 to 9.
        var timeChangeDirect = Random.Range(minTimeCheckRandomChangeDirectMove, maxTimeCheckRandomChangeDirectMove);
        yield return new WaitForSeconds(timeChangeDirect);
        int i = Random.Range(0, 101);
        // 0..50 is 51 of 101 values, about an even chance to turn.
        if (i <= 50)
        {
            transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
        }
        // Starts a fresh copy, so this repeats for the enemy's whole life.
        StartCoroutine(RandomChangeDirect());
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            if (haveHit == false)
            {
                // Fire enemies and dead enemies give no score here, and haveHit stays false for
                // them.
                if(fireEnemyAI || enemyDie)
                {
                    return;
                }
                haveHit = true;
                GameManager.instance.UpdateScore(EnemyDieScore, transform.position);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            haveHit = false;
        }
    }

    /// <summary>
    /// Both entry points run the same check; the guards in EnemyDie and PlayerDie make repeat calls
    /// return early until the enemy revives or its speed is restored.
    /// </summary>
    public void TriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player") && !enemyDie)
        {
            if (checkPlayerOverEnemy(other.gameObject))
            {
                EnemyDie(other.gameObject);
            }
            else
            {
                PlayerDie(other.gameObject);
            }
        }
    }
    public void TriggerStay2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player") && !enemyDie)
        {
            if (checkPlayerOverEnemy(other.gameObject))
            {
                EnemyDie(other.gameObject);
            }
            else
            {
                PlayerDie(other.gameObject);
            }
        }
    }

    bool checkPlayerOverEnemy(GameObject player)
    {
        // SCREENMODE 0 uses a 0.055 margin; any other value, including the default of 1, uses
        // 0.09.
        if (PlayerPrefs.GetInt(StaticStrings.SCREENMODE, 1) == 0)
        {
            // The box top is enemy y + offset.y + half the bounds height. For example, y 1, offset
            // 0.1 and height 0.4 give a top of 1.3, so in mode 0 a player at y 1.245 or higher
            // counts as above.
            if (player.transform.position.y+0.055f >= transform.position.y + boxCollider.offset.y+0.5f*boxCollider.bounds.size.y)
            {
                return true;
            }
        }
        else
        {
            if (player.transform.position.y+0.09f >= transform.position.y + boxCollider.offset.y + 0.5f * boxCollider.bounds.size.y)
            {
                return true;
            }
        }

        return false;
    }

    void PlayerDie(GameObject player)
    {
        // A speedMove of 0 marks the pause after a kill, so the player is not killed again until
        // RestartSpeed runs 3 s later.
        if (speedMove == 0f || enemyDie == true) return;
        speedMove = 0f;
        rgbd.velocity = Vector2.zero;
        player.GetComponent<MarioController>().PlayerDie(GameManager.instance.delayDieBeforeStartAgain);
        Invoke("RestartSpeed", 3);
    }

    void RestartSpeed()
    {
        speedMove = backupSpeedMove;
    }

    void EnemyDie(GameObject player)
    {
        if (enemyDie) return;

        if (canJumpDie)
        {
            // Fire enemies score nothing for a stomp.
            if (!fireEnemyAI && enemyDie == false)
            {
                GameManager.instance.UpdateScore(EnemyDieScore, transform.position);
            }

            enemyDie = true;

            if (anim)
            {
                anim.SetBool("State", enemyDie);
            }

            SwicthAnimation(dieAnimationName, false, 2f);
            SoundManager.instance.PlaySound(SoundManager.instance.enemyDie, SoundManager.instance.volumeSound);

            // Kinematic with zero velocity freezes the body where it died.
            rgbd.isKinematic = enemyDie;
            rgbd.velocity = Vector2.zero;

            if (player.GetComponent<MarioController>() != null)
                player.GetComponent<MarioController>().PlayerBound();

            boxCollider.enabled = false;

            // The enemy revives after timeRetateEnemy seconds; otherwise the object is destroyed 1
            // s after the die animation starts.
            if (canRestateEnemy)
            {
                Invoke("RetartEnemy", timeRetateEnemy);
            }
            else
            {
                DestroyObject(gameObject, 1);
            }
        }
        else
        {
            // An enemy that cannot be stomped kills the player even when the player lands from
            // above.
            PlayerDie(player);
        }
    }
    /// <summary>
    /// The same death as a stomp, but with no score and no player bounce.
    /// </summary>
    public void EnemyDieByIceShoot()
    {
        if (enemyDie) return;

        enemyDie = true;

        SwicthAnimation(dieAnimationName, false, 2f);
        SoundManager.instance.PlaySound(SoundManager.instance.enemyDie, SoundManager.instance.volumeSound);

        rgbd.isKinematic = enemyDie;
        rgbd.velocity = Vector2.zero;

        boxCollider.enabled = false;

        if (canRestateEnemy)
        {
            Invoke("RetartEnemy", timeRetateEnemy);
        }
        else
        {
            DestroyObject(gameObject, 1);
        }
    }

    /// <summary>
    /// Undoes EnemyDie: clears the flag, the Animator State and the kinematic body, re-enables the
    /// box collider and plays the looping walk at double speed.
    /// </summary>
    void RetartEnemy()
    {
        enemyDie = false;
        if (anim)
        {
            anim.SetBool("State", enemyDie);
        }
        SwicthAnimation(walkAnimationName, true, 2f);
        boxCollider.enabled = true;
        rgbd.isKinematic = enemyDie;
    }

}
