/*
 * Passes a child trigger's player contacts to the enemy's EnemyControllerBase, after sizing the
 * trigger to match the enemy's box collider.
 */
using UnityEngine;

public class EnemyTriggerController : MonoBehaviour
{
    public GameObject enemy;
    private BoxCollider2D collider;
    void Start()
    {
        if (!enemy)
        {
            // Without an assigned enemy, the parent object is used.
            enemy = transform.parent.gameObject;
        }
        collider = GetComponent<BoxCollider2D>();
        collider.size = enemy.GetComponent<BoxCollider2D>().size;
        collider.offset = enemy.GetComponent<BoxCollider2D>().offset;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Entry also runs the stay check at once, so contact is handled on the first frame.
        enemy.GetComponent<EnemyControllerBase>().TriggerEnter2D(other);
        enemy.GetComponent<EnemyControllerBase>().TriggerStay2D(other);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        enemy.GetComponent<EnemyControllerBase>().TriggerStay2D(other);
    }
}
