/*
 * Pushes this rope segment away from a body tagged MPlayer that enters its trigger.
 */
using UnityEngine;


public class RopeChildScript : MonoBehaviour
{
    Rigidbody2D rigid;

    public float force = 5;

    void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("MPlayer"))
        {
            // The push grows with distance; for example, 0.5 units apart with force 5 gives a
            // force of 2.5.
            rigid.AddForce(((Vector2)transform.position - (Vector2)collision.transform.position) * force);
        }
    }
}
