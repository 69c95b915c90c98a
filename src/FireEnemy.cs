/*
 * Once, timeAdd seconds after Start (30 by default), spawns one fireEnemy as a child at half scale
 * and plays the add-fire sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireEnemy : MonoBehaviour
{
    public GameObject fireEnemy;
    public float timeAdd = 30;
    WaitForSeconds wait;
    void Start()
    {
        // timeAdd is read here, so changing it later does not alter the wait.
        wait = new WaitForSeconds(timeAdd);
        StartCoroutine(addFire());
    }
    IEnumerator addFire()
    {
        yield return wait;
        GameObject fire = Instantiate(fireEnemy, this.transform.position, Quaternion.identity);
        fire.transform.parent = this.transform;
        fire.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        SoundManager.instance.PlaySound(SoundManager.instance.AddFireEnemy, SoundManager.instance.volumeSound);
    }
}
