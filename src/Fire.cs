/*
 * Kills the player, with the GameManager restart delay, when the player enters this trigger.
 */
using UnityEngine;

public class Fire : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            col.GetComponent<MarioController>().PlayerDie(GameManager.instance.delayDieBeforeStartAgain);
        }
    }
}
