/*
 * A score pickup that plays a sound, adds Score and destroys itself when the player touches it. If
 * showWhenStart is false, it starts inactive and one collider height lower, and MoveUp then raises
 * it step by step back to its start height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flower : MonoBehaviour
{
    BoxCollider2D boxCollider2d;
    public int Score = 500;
    public bool showWhenStart = true;
    float stepMove, startPointY, endPointY;
    Transform trans;
    public Vector3 stepMoveY;

    // Use this for initialization
    void Start()
    {
        boxCollider2d = GetComponent<BoxCollider2D>();
        stepMove = boxCollider2d.bounds.size.y;
        trans = transform;
        startPointY = trans.position.y;
        // For example, a start y of 2 and a collider height of 0.32 give a hidden y of 1.68.
        endPointY = startPointY - stepMove;

        if(!showWhenStart)
        {
            trans.position = new Vector3(trans.position.x, endPointY, trans.position.z);
        }

        gameObject.SetActive(showWhenStart);
    }

    public void MoveUp()
    {
        StartCoroutine(animMoveUp());
    }

    /// <summary>
    /// Adds stepMoveY on each physics step until y reaches the start height, possibly passing it by
    /// up to one step. stepMoveY needs a positive y, and the object must be active for
    /// StartCoroutine to run.
    /// </summary>
    IEnumerator animMoveUp()
    {
        while (trans.position.y < startPointY)
        {
            trans.position += stepMoveY;
            yield return new WaitForFixedUpdate();
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            SoundManager.instance.PlaySound(SoundManager.instance.hitItemSound, SoundManager.instance.volumeSound);
            GameManager.instance.UpdateScore(Score, trans.position);
            DestroyObject(gameObject);
        }
    }

}
