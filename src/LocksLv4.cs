/*
 * Counts removed locks, and once all are gone plays the donkey's defeat. It swaps the scenery
 * objects, flips the donkey upside down and plays its die and fall animations. It then lowers the
 * donkey to posStopDrop and fades it, and after three seconds lowers linePrinces to
 * posStopDropPrinces. The bonus Score is added last, once.
 */
using UnityEngine;
using System.Collections;

public class LocksLv4 : MonoBehaviour {

    public Transform[] locks;

    public int locksCheck = 0;
    public GameObject whenNotCompleted, whenCompleted, donkeySollevia;
    public Transform posStopDrop, posStopDropPrinces;
    public GameObject linePrinces;
    public int Score = 7000;
    bool haveScore;

    public Vector3 speedFall = new Vector3(0, 0.01f, 0);

    void Start()
    {
        // Locks are rebuilt from the direct children at Start, replacing any inspector list, so
        // the target count is the child count at that moment.
        locks = new Transform[transform.childCount];
        for (int i = 0; i < locks.Length; i++)
        {
            locks[i] = transform.GetChild(i);
        }
    }

    public void CheckCompleted()
    {
        locksCheck++;

        // Using == means the sequence starts only when the count reaches the lock total exactly.
        // With four children, the fourth CheckCompleted starts it, and later calls do not.
        if(locksCheck == locks.Length)
        {
            StartCoroutine(EffectDonkeySolleviaDie());
        }
    }

    IEnumerator EffectDonkeySolleviaDie()
    {
        whenNotCompleted.SetActive(false);
        whenCompleted.SetActive(true);
        donkeySollevia.GetComponent<Rigidbody2D>().isKinematic = true;

        yield return new WaitForSeconds(1.0f);

        if (donkeySollevia.GetComponent<Animator>() != null)
        {
            donkeySollevia.GetComponent<Animator>().enabled = false;
        }
        donkeySollevia.GetComponent<DonkeySollevia>().StopAnimSpine();
        // Turning 180 degrees about Z shows the donkey upside down for the die animation.
        donkeySollevia.transform.eulerAngles = new Vector3(0, 0, 180);
        donkeySollevia.GetComponent<DonkeySollevia>().SwicthAnimation(donkeySollevia.GetComponent<DonkeySollevia>().dieAnimationName, true, 1.0f);

        yield return new WaitForSeconds(1.0f);

        if (donkeySollevia.GetComponent<Animator>() != null)
        {
            donkeySollevia.GetComponent<Animator>().enabled = true;
            donkeySollevia.GetComponent<Animator>().SetInteger("Finish", 5);
        }
        donkeySollevia.GetComponent<DonkeySollevia>().SwicthAnimation(donkeySollevia.GetComponent<DonkeySollevia>().fallDownAnimationName, true, 1.0f);

        SoundManager.instance.PlaySound(SoundManager.instance.DonkeySolleviaDrop, SoundManager.instance.volumeSound);

        // The drop moves by speedFall once per frame, so its y must be positive or the loop never
        // ends. At 0.01 per frame and 60 fps, a 3-unit drop takes 300 frames, or 5 s.
        while (donkeySollevia.transform.position.y > posStopDrop.position.y)
        {
            donkeySollevia.transform.position -= speedFall;
            yield return null;
        }

        donkeySollevia.GetComponent<DonkeySollevia>().AlphaDie();
        donkeySollevia.GetComponent<DonkeySollevia>().SwicthAnimation(donkeySollevia.GetComponent<DonkeySollevia>().dieAnimationName, true, 1.0f);
        yield return new WaitForSeconds(3.0f);

        while (linePrinces.transform.position.y > posStopDropPrinces.position.y)
        {
            linePrinces.transform.position -= speedFall;
            yield return null;
        }

        // haveScore keeps the bonus from being added twice.
        if (!haveScore)
        {
            haveScore = true;
            GameManager.instance.UpdateScore(Score, transform.position);
        }
    }
}
