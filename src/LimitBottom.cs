/*
 * Acts as a kill zone below the level: the player dies with no delay and any Barrel that enters is
 * destroyed.
 */
using UnityEngine;

public class LimitBottom : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            col.GetComponent<MarioController>().PlayerDie(0.0f);
        }

        if (col.CompareTag("Barrel"))
        {
            Destroy(col.gameObject);
        }
    }
}
