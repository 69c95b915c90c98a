/*
 * Runs a barrel-throwing boss. On start it loops one of two cycles: an attack cycle, a sprite
 * Animator clip followed by a Spine dance, or a dance-then-die Spine cycle. Each cycle coroutine
 * restarts itself and stores the newest instance in animSpine. MakeBarel spawns a frozen barrel at
 * the make point, and ReleaseBarel later moves it to the release point and launches it; RLBarel
 * does both at once. A "Ball" collision moves the boss sideways on a belt, walls reverse the belt,
 * touching the player kills them, and AlphaDie fades the Spine skeleton out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class DonkeySollevia : MonoBehaviour
{
    #region Calculate time and play anim Spine
    SkeletonAnimation skeletonAnimation;
    public Spine.AnimationState spineAnimationState;
    public Spine.Skeleton skeleton;
    public Spine.Animation current;

    [SpineAnimation]
    public string throwBarelAnimationName;

    [SpineAnimation]
    public string danceAnimationName;

    [SpineAnimation]
    public string dieAnimationName;

    [SpineAnimation]
    public string climbAnimationName;

    [SpineAnimation]
    public string climPrincessAnimationName;

    [SpineAnimation]
    public string fallDownAnimationName;
    #endregion

    public GameObject barel;
    public GameObject barelBlue;
    public Transform barrelMakePosition;
    public Transform barelReleasePosision;
    /// <summary>
    /// The barrel made by the latest MakeBarel or RLBarel; ReleaseBarel acts on this one, so a
    /// MakeBarel must come first.
    /// </summary>
    GameObject barelTemp;

    public bool canIgnoreLayerGround;

    public int clipPlay;

    Animator anim;

    public Transform bangtruyen;
    /// <summary>
    /// Counts wall triggers; every third one also flips the belts on the bottom floor.
    /// </summary>
    int countHitWall;

    public Animator animAttack;

    MeshRenderer mrd;

    public float speed = 0.5f;

    public bool canDropAtLadder = true;

    public float bounceBarrel = 0.3f;

    public bool canAttack = true;

    [HideInInspector]
    public float speedMove = 0.015f;

    /// <summary>
    /// Horizontal sign used by move(): 1 moves right, -1 left, taken from a Ball or from the belt.
    /// </summary>
    int directMove = 1;
    /// <summary>
    /// One yield object of 0.02 s, reused by every step of move().
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(0.02f);

    /// <summary>
    /// Always the newest attack or dance coroutine, so StopAnimSpine stops the cycle that is
    /// running.
    /// </summary>
    IEnumerator animSpine;
    IEnumerator moveOnBelt;

    private void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        if (skeletonAnimation != null)
        {
            spineAnimationState = skeletonAnimation.AnimationState;
            skeleton = skeletonAnimation.Skeleton;
        }

        mrd = GetComponent<MeshRenderer>();

        anim = GetComponent<Animator>();
        if (anim)
        {
            // Hands clipPlay to the Animator's "Finish" integer parameter.
            anim.SetInteger("Finish", clipPlay);
        }
        // Without a SkeletonAnimation no cycle starts at all.
        if (skeletonAnimation)
        {
            if (canAttack)
            {
                animSpine = playAnimAttack();
                StartCoroutine(animSpine);
            }
            else
            {
                animSpine = playAnimDance();
                StartCoroutine(animSpine);
            }
                
        }
    }

    /// <summary>
    /// One 2.8 s cycle: the Spine mesh is shown and the attack sprite hidden, then dance plays for
    /// 1.8 s and die for 1 s, both at 0.8 speed and not looping, then a fresh copy starts.
    /// </summary>
    IEnumerator playAnimDance()
    {
        mrd.enabled = true;
        animAttack.GetComponent<SpriteRenderer>().enabled = false;
        skeletonAnimation.Skeleton.FlipX = false;
        SwicthAnimation(danceAnimationName, false, 0.8f);
        yield return new WaitForSeconds(1.8f);
        SwicthAnimation(dieAnimationName, false, 0.8f);
        yield return new WaitForSeconds(1f);
        // Reassigning before starting keeps animSpine pointing at the live coroutine for
        // StopAnimSpine.
        animSpine = playAnimDance();
        StartCoroutine(animSpine);
    }
    public void StopAnimSpine()
    {
        StopCoroutine(animSpine);
    }
    /// <summary>
    /// One 3.66 s cycle: the Spine mesh is hidden while the sprite Animator plays its attack clip
    /// for 1.66 s, then the mesh returns and a looping dance plays for 2 s before the cycle
    /// restarts.
    /// </summary>
    IEnumerator playAnimAttack()
    {
        mrd.enabled = false;
        animAttack.GetComponent<SpriteRenderer>().enabled = true;
        animAttack.Rebind();
        animAttack.Play("DonkeySolleviaAttack");
        yield return new WaitForSeconds(1.66f);
        mrd.enabled = true;
        animAttack.GetComponent<SpriteRenderer>().enabled = false;
        SwicthAnimation(danceAnimationName, true, 0.8f);
        yield return new WaitForSeconds(2f);
        animSpine = playAnimAttack();
        StartCoroutine(animSpine);
    }
    /// <summary>
    /// Sets track 0 even if the same animation already plays there, which restarts it; loop and
    /// speed also go to the component's loop flag and timeScale.
    /// </summary>
    public void SwicthAnimation(string anim, bool loop, float speed)
    {
        if (!skeletonAnimation)
        {
            return;
        }

        current = skeletonAnimation.skeleton.data.FindAnimation(anim);
        spineAnimationState.SetAnimation(0, anim, loop);
        skeletonAnimation.loop = loop;
        skeletonAnimation.timeScale = speed;
    }
    public void MakeBarel()
    {
        // Random.Range with ints excludes the upper bound, so i runs 0..100 and only 91..100, 10
        // of 101 values, give a blue barrel.
        int i = Random.Range(0, 101);
        if (i > 90)
        {
            barelTemp = Instantiate(barelBlue, barrelMakePosition.position, Quaternion.identity);
        }
        else
        {
            barelTemp = Instantiate(barel, barrelMakePosition.position, Quaternion.identity);
        }
        // Kinematic, so the held barrel stays at the make point showing its front face until
        // ReleaseBarel.
        barelTemp.GetComponent<Rigidbody2D>().isKinematic = true;
        barelTemp.GetComponent<SpriteRenderer>().sprite = barelTemp.GetComponent<Barel>().faceFront;
        // The barrel becomes a sibling of the boss rather than its child, and its scale is then
        // reset to 1.
        barelTemp.transform.parent = transform.parent;
        barelTemp.transform.localScale = new Vector3(1, 1, 1);
        // This writes the shared physics material, so every collider using it gets the same
        // bounciness.
        barelTemp.GetComponent<Collider2D>().sharedMaterial.bounciness = bounceBarrel;
        barelTemp.GetComponent<Collider2D>().enabled = false;
        barelTemp.GetComponent<Collider2D>().enabled = true;
    }
    public void ReleaseBarel()
    {
        // Precondition: MakeBarel has set barelTemp; each call launches that same barrel.
        barelTemp.SetActive(true);
        barelTemp.GetComponent<SpriteRenderer>().sprite = barelTemp.GetComponent<Barel>().baseSpritel;
        barelTemp.GetComponent<Barel>().canRotation = true;
        barelTemp.GetComponent<Barel>().canDropAtLadder = canDropAtLadder;
        barelTemp.GetComponent<Barel>().canIgnoreLayerGround = canIgnoreLayerGround;
        // Moves the barrel from the make point to the release point, then restores gravity and
        // applies a rightward force of speed, 0.5 by default.
        barelTemp.transform.position = barelReleasePosision.position;
        barelTemp.GetComponent<Rigidbody2D>().isKinematic = false;
        barelTemp.GetComponent<Rigidbody2D>().AddForce(speed * Vector2.right);
    }
    /// <summary>
    /// MakeBarel and ReleaseBarel in one call: the barrel is never held kinematic and gets its base
    /// sprite at once, never the front face.
    /// </summary>
    public void RLBarel()
    {
        int i = Random.Range(0, 101);
        if (i > 90)
        {
            barelTemp = Instantiate(barelBlue, barrelMakePosition.position, Quaternion.identity);
        }
        else
        {
            barelTemp = Instantiate(barel, barrelMakePosition.position, Quaternion.identity);
        }
        barelTemp.transform.parent = transform.parent;
        barelTemp.transform.localScale = new Vector3(1, 1, 1);
        barelTemp.GetComponent<Collider2D>().sharedMaterial.bounciness = bounceBarrel;
        barelTemp.GetComponent<Collider2D>().enabled = false;
        barelTemp.GetComponent<Collider2D>().enabled = true;

        barelTemp.SetActive(true);
        barelTemp.GetComponent<SpriteRenderer>().sprite = barelTemp.GetComponent<Barel>().baseSpritel;
        barelTemp.GetComponent<Barel>().canRotation = true;
        barelTemp.GetComponent<Barel>().canDropAtLadder = canDropAtLadder;
        barelTemp.GetComponent<Barel>().canIgnoreLayerGround = canIgnoreLayerGround;
        barelTemp.transform.position = barelReleasePosision.position;
        barelTemp.GetComponent<Rigidbody2D>().isKinematic = false;
        barelTemp.GetComponent<Rigidbody2D>().AddForce(speed * Vector2.right);
    }
    /// <summary>
    /// A "Ball" hit restarts the move coroutine with the values it carries, so only one moves the
    /// boss.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("Ball"))
        {
            speedMove = col.gameObject.GetComponent<ColliderBangtruyen>().speedMove;
            directMove = col.gameObject.GetComponent<ColliderBangtruyen>().directMove;
            if (moveOnBelt != null)
            {
                StopCoroutine(moveOnBelt);
            }
            moveOnBelt = move();
            StartCoroutine(moveOnBelt);
        }

        if(col.gameObject.CompareTag("Player"))
        {
            // The player dies with the GameManager's restart delay.
            col.gameObject.GetComponent<MarioController>().PlayerDie(GameManager.instance.delayDieBeforeStartAgain);
        }
    }
    /// <summary>
    /// When a belt is set, its values replace the ones the Ball passed in; a speedMove of 0 or less
    /// ends the loop at once. Each 0.02 s step moves directMove*speedMove units, so 1*0.015 gives
    /// about 0.75 units per second to the right.
    /// </summary>
    IEnumerator move()
    {
        if (bangtruyen)
        {
            directMove = bangtruyen.GetComponent<BangTruyen>().moveDirect;
            speedMove = bangtruyen.GetComponent<BangTruyen>().speedMove;
        }
        while (speedMove > 0)
        {
            transform.position += directMove * speedMove * Vector3.right;
            yield return wait;
        }
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Wall") && bangtruyen)
        {
            // The belt is reversed first, and its new direction is then read so the boss follows
            // it.
            bangtruyen.GetComponent<BangTruyen>().ChangeDirectMove();
            directMove = bangtruyen.GetComponent<BangTruyen>().moveDirect;
            countHitWall += 1;
            // True on hits 3, 6, 9 and so on.
            if (countHitWall % 3 == 0)
            {
                // BottomFloor is looked up by name two levels above the belt, and each of its
                // children that has a BangTruyen is reversed.
                var bottomFloor = bangtruyen.parent.parent.Find("BottomFloor");
                if (bottomFloor.childCount > 0)
                {
                    for (int i = 0; i < bottomFloor.childCount; i++)
                    {
                        if (bottomFloor.GetChild(i).GetComponent<BangTruyen>() != null)
                        {
                            bottomFloor.GetChild(i).GetComponent<BangTruyen>().ChangeDirectMove();
                        }
                    }
                }
            }
        }
    }

    public void AlphaDie()
    {
        // iTween drives a value from 1 to 0 over 3 seconds and writes it into the skeleton's alpha
        // on each update; skeleton is only set if Start found a SkeletonAnimation.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1F, "to", 0, "time", 3.0f, "onupdate", (System.Action<object>)((a) =>
                {
                    skeleton.A = (float)a;
                })
            ));
    }
}
