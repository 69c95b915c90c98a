/*
 * Pushes any object tagged "Barrel" that enters this trigger by a fixed force.
 */
using UnityEngine;
public class AddForce : MonoBehaviour
{
    public Vector2 AddFore;
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Barrel"))
        {
            col.GetComponent<Rigidbody2D>().AddForce(AddFore);
        }
    }
}
