/*
 * Tracks which level waypoint the player stands on. Entering a trigger tagged lvlWaypoint moves
 * the activeLvl marker onto it, shows the marker, records the waypoint's level number and fires
 * selectLevelEvent. Leaving the trigger hides the marker.
 */
using UnityEngine;

public class PlayerLvlSelectController : MonoBehaviour
{
    public delegate void PlayerLvlSelectDelegate();
    public PlayerLvlSelectDelegate selectLevelEvent;

    public GameObject activeLvl;

    SavingScript savingScript;

    public int selectedLvl;

    void Awake()
    {
        savingScript = FindObjectOfType<SavingScript>();
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("lvlWaypoint"))
        {
            activeLvl.transform.position = collision.transform.position;
            activeLvl.SetActive(true);

            // Set before the event fires so that listeners read the new level number; the waypoint
            // must carry a SelectLevel component.
            selectedLvl = collision.gameObject.GetComponent<SelectLevel>().levelNumber;
            selectLevelEvent();
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("lvlWaypoint"))
        {
            activeLvl.SetActive(false);
        }
    }
}
