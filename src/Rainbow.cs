/*
 * Moves this object sideways each frame and deactivates it when it touches a FishDestroyer
 * trigger.
 */
using UnityEngine;

public class Rainbow : MonoBehaviour
{
    public float speed;

    PlayerController playerController;

    void Awake()
    {
        playerController = FindObjectOfType<PlayerController>();
    }

    void Update()
    {
        // The step is per frame, not per second, and when pauseInt is 0 the multiplier holds the
        // object still.
        transform.position += new Vector3(speed * playerController.pauseInt, 0, 0);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("FishDestroyer"))
        {
            gameObject.SetActive(false);
        }
    }
}
