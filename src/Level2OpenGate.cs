/*
 * Plays the end-of-level sequence when the player enters this trigger. It stops the music, plays
 * the win sound, freezes the donkey in a dance and slides the gate open. It then chains tweens
 * that move the donkey up to the princess and on to the end point before reporting completion.
 * Each stage starts from the previous stage's oncomplete callback, or after a one-second Invoke
 * when no gate is set, so the order is gate, ChangeAnimToClimb, ChangeAnimClimbWithPrince,
 * LevelComplete. The trigger sets GameManager.instance.levelComplete, so later entries do not
 * restart the sequence.
 */
using UnityEngine;

public class Level2OpenGate : MonoBehaviour {

    /// <summary>
    /// Optional; when unset, OpenGate skips the gate tween and starts the climb after one second
    /// instead.
    /// </summary>
    public GameObject gate;
    /// <summary>
    /// Target local Y for the gate, so it is measured in the gate's parent space.
    /// </summary>
    public float posGateWhenOpenY;
    public Transform posDonkeyStartClimb;
    public Transform posDonkeySolleviaTakePrinces;
    public Transform posDonkeySolleviaEndLevel;
    public GameObject donkeySollevia;
    public GameObject princes;
    public int Score = 7000;
    /// <summary>
    /// Passed to iTween as "speed" rather than "time", so each climb lasts as long as its vertical
    /// distance divided by this value.
    /// </summary>
    public float stepMove = 0.01f;

    /// <summary>
    /// Set on the first ChangeAnimToClimb so the gate bonus is added at most once.
    /// </summary>
    bool haveScore;
    WaitForSeconds wait = new WaitForSeconds(0.02f);

    void Start()
    {
        stepMove = (posDonkeySolleviaTakePrinces.position.y - posDonkeyStartClimb.position.y) * 1.5f;
        stepMove = 0.58f;
    }

    public void OpenGate()
    {
        SoundManager.instance.GetComponent<AudioSource>().Stop();
        SoundManager.instance.PlaySound(SoundManager.instance.winSound, SoundManager.instance.volumeSound);
        if (gate)
        {
            // The gate needs a direct child named "lock", because Find returns null otherwise and
            // the next access would throw.
            gate.transform.Find("lock").gameObject.SetActive(false);

            // Only Y is tweened, over one second; onupdate rebuilds localPosition with the current
            // X and Z so the other axes stay put.
            iTween.ValueTo(gate, iTween.Hash("from", gate.transform.localPosition.y, "to", posGateWhenOpenY, "time", 1.0f,
                              "onupdate", (System.Action<object>)delegate (object p)
                              {
                                  gate.transform.localPosition = new Vector3(gate.transform.localPosition.x, (float)p, gate.transform.localPosition.z);
                              },
                              "oncomplete", (System.Action<object>)delegate (object p)
                              {
                                  ChangeAnimToClimb();
                              }
                          ));                
        }
        else
        {
            Invoke("ChangeAnimToClimb", 1);
        }

        // Making the body kinematic and zeroing its velocity stops physics from moving the donkey
        // while the tweens set its position directly.
        donkeySollevia.GetComponent<Rigidbody2D>().isKinematic = true;
        donkeySollevia.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        donkeySollevia.GetComponent<DonkeySollevia>().StopAnimSpine();
        donkeySollevia.GetComponent<DonkeySollevia>().speedMove = 0;
        donkeySollevia.GetComponent<MeshRenderer>().enabled = true;
        donkeySollevia.transform.Find("DKAttack").gameObject.SetActive(false);
        donkeySollevia.GetComponent<DonkeySollevia>().SwicthAnimation(donkeySollevia.GetComponent<DonkeySollevia>().danceAnimationName, true, 1.0f);
    }
    
    void ChangeAnimToClimb()
    {
        if (!haveScore)
        {
            haveScore = true;
            GameManager.instance.UpdateScore(Score, transform.position);
        }

        // Snapping to the climb start matters because the climb tween only writes Y and keeps the
        // donkey's current X and Z.
        donkeySollevia.transform.position = posDonkeyStartClimb.position;
        donkeySollevia.GetComponent<DonkeySollevia>().SwicthAnimation(donkeySollevia.GetComponent<DonkeySollevia>().climbAnimationName, true, 1.0f);
        // For example, going from Y 0 to Y 2.9 at speed 0.58 takes about 5 seconds.
        iTween.ValueTo(donkeySollevia, iTween.Hash("from", posDonkeyStartClimb.position.y, "to", posDonkeySolleviaTakePrinces.position.y, "speed", stepMove,
                              "onupdate", (System.Action<object>)delegate (object p)
                              {
                                  donkeySollevia.transform.position = new Vector3(donkeySollevia.transform.position.x, (float)p, donkeySollevia.transform.position.z);
                              },
                              "oncomplete", (System.Action<object>)delegate (object p)
                              {
                                  ChangeAnimClimbWithPrince();
                              }
                          ));
    }

    void ChangeAnimClimbWithPrince()
    {
        donkeySollevia.GetComponent<DonkeySollevia>().SwicthAnimation(donkeySollevia.GetComponent<DonkeySollevia>().climPrincessAnimationName, true, 1.0f);
        // The princess object is hidden as the donkey switches to the carrying-climb animation,
        // which starts from the same Y where the first climb ended.
        princes.SetActive(false);
        iTween.ValueTo(donkeySollevia, iTween.Hash("from", posDonkeySolleviaTakePrinces.position.y, "to", posDonkeySolleviaEndLevel.position.y, "speed", stepMove,
                              "onupdate", (System.Action<object>)delegate (object p)
                              {
                                  donkeySollevia.transform.position = new Vector3(donkeySollevia.transform.position.x, (float)p, donkeySollevia.transform.position.z);
                              },
                              "oncomplete", (System.Action<object>)delegate (object p)
                              {
                                  LevelComplete();
                              }
                          ));
    }

    void LevelComplete()
    {
        GameManager.instance.LevelCompleted();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // The flag is checked before OpenGate and set right after it, so only the first player
        // entry in a level triggers the sequence.
        if (col.CompareTag("Player") && !GameManager.instance.levelComplete)
        {
            OpenGate();
            GameManager.instance.levelComplete = true;
        }
    }
}
