/*
 * Acts as a lock the player removes by touching it: it bounces the player, adds Score, plays a hit
 * sound, reports to its parent LocksLv4 and destroys itself.
 */
using UnityEngine;

public class LockLevel4 : MonoBehaviour {

    public int Score = 100;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            // The X force takes the sign of the player's horizontal scale, with a fixed upward
            // push of 100.
            col.GetComponent<Rigidbody2D>().AddForce(new Vector2(50 * col.transform.localScale.x, 100));
            GameManager.instance.UpdateScore(Score, transform.position);
            SoundManager.instance.PlaySound(SoundManager.instance.hitItemSound, SoundManager.instance.volumeSound);
            // The parent must hold a LocksLv4, and the call comes before Destroy so the count
            // rises once per lock.
            GetComponentInParent<LocksLv4>().CheckCompleted();
            Destroy(gameObject);
        }
    }
}
