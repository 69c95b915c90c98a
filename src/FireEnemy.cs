using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns a single fire enemy after timeAdd seconds, then stops.
/// </summary>
public class FireEnemy : MonoBehaviour
{
    public GameObject fireEnemy;
    public float timeAdd = 30;
    WaitForSeconds w;
    void Start()
    {
        w = new WaitForSeconds(timeAdd);
        StartCoroutine(addFire());
    }
    IEnumerator addFire()
    {
        yield return w;
        GameObject temp = Instantiate(fireEnemy, this.transform.position, Quaternion.identity);
        // The spawn is parented here at half scale, so its world size also depends on this
        // object's scale.
        temp.transform.parent = this.transform;
        temp.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        SoundManager.instance.PlaySound(SoundManager.instance.AddFireEnemy, SoundManager.instance.volumeSound);
    }
}
