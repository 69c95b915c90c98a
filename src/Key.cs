/*
 * When a collider tagged Player enters this trigger, the key switches on keyReceived if one is
 * assigned and enables each listed LadderMoveVertical. If that component's Start has not run yet,
 * this begins its motion. The key then plays the item sound and destroys its own GameObject.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
    public GameObject keyReceived;
    public LadderMoveVertical[] ladderMoveVerticals;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            if(keyReceived)
                keyReceived.SetActive(true);
            if(ladderMoveVerticals.Length > 0)
            {
                for(int i = 0; i < ladderMoveVerticals.Length; i++)
                {
                    ladderMoveVerticals[i].enabled = true;
                }
            }
           
            SoundManager.instance.PlaySound(SoundManager.instance.hitItemSound, SoundManager.instance.volumeSound);
            DestroyObject(gameObject);
        }
    }
}
