/*
 * Acts as a hazard that kills the player on contact. When canBlink is set, it loops forever: it
 * stays active for timeLighting seconds, then turns off its collider and sprite for timeBlink
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class Lightning : MonoBehaviour
{
    public float timeBlink = 1.5f;
    public float timeLighting = 3.0f;
    public bool canBlink;

    WaitForSeconds wTimeBlink;
    WaitForSeconds wTimeLighting;

    Collider2D col;
    SpriteRenderer sp;
    
    void Start()
    {
        // The components and waits are cached only on this path, because blink is the only code
        // that uses them.
        if (canBlink)
        {
            col = GetComponent<Collider2D>();
            sp = GetComponent<SpriteRenderer>();

            wTimeBlink = new WaitForSeconds(timeBlink);
            wTimeLighting = new WaitForSeconds(timeLighting);

            StartCoroutine(blink());
        }
    }

    IEnumerator blink()
    {
        // canBlink is read once per cycle. Clearing it stops the loop after the current cycle,
        // with the collider and sprite left on.
        while (canBlink)
        {
            yield return wTimeLighting;

            col.enabled = false;
            sp.enabled = false;

            yield return wTimeBlink;

            col.enabled = true;
            sp.enabled = true;
        }
    }
    
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            // The player object must carry a MarioController, or GetComponent returns null here.
            col.GetComponent<MarioController>().PlayerDie(GameManager.instance.delayDieBeforeStartAgain);
        }
    }
}
