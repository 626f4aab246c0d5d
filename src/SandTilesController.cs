/*
 * A sand tile that crumbles when the player lands on it and comes back on the UI's continue event.
 * A collision plays Destroy, and the object is deactivated half a second later.
 */
using UnityEngine;

public class SandTilesController : MonoBehaviour
{
    Animator anim;
    UI ui;

    bool destroyed;
    bool reseted;

    void Awake()
    {
        anim = GetComponent<Animator>();
        ui = FindObjectOfType<UI>();
    }

    void Start()
    {
        // Subscribing happens in Start, after Awake has found ui.
        ui.continueEvent += ResetTile;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("MPlayer"))
        {
            DestroyTile();
        }
    }

    void DestroyTile()
    {
        // The destroyed flag ignores further hits while the 0.5-second animation plays.
        if (!destroyed)
        {
            anim.SetTrigger("Destroy");
            destroyed = true;
            reseted = false;
            Invoke("SetUnactive", 0.5f);
        }
    }

    void SetUnactive()
    {
        gameObject.SetActive(false);
    }

    void ResetTile()
    {
        // Only a tile that is destroyed and not yet restored is reactivated, so repeated continue
        // events do nothing.
        if (destroyed && !reseted)
        {
            reseted = true;
            destroyed = false;
            gameObject.SetActive(true);
        }
    }
}
