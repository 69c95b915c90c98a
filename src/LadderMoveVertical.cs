/*
 * Moves this object up to maxPos and back down to minPos forever, waiting five seconds before each
 * climb and each descent. pos keeps the starting x, and only its y changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LadderMoveVertical : MonoBehaviour
{
    public Transform maxPos;
    public Transform minPos;
    private Vector2 pos;
    public float speedMove = .01f;
    private WaitForSeconds wait = new WaitForSeconds(5);
    void Start()
    {
        pos = transform.position;
        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        yield return wait;
        while (transform.position.y < maxPos.position.y)
        {
            pos.y += speedMove;
            transform.position = pos;
            yield return null;
        }
        yield return wait;
        while (transform.position.y> minPos.position.y) {
            pos.y -= speedMove;
            transform.position = pos;
            yield return null;
        }

        // Each finished cycle starts a fresh coroutine for the next round.
        StartCoroutine(Move());
    }
}
