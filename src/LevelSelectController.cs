using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks the map marker along the waypoints, one waypoint at a time, to the target waypoint, or
/// puts it there at once while instantMovement is set.
/// </summary>
public class LevelSelectController : MonoBehaviour
{
    public List<Transform> wayPoints;
    public GameObject player;
    public float speed;

    public int target;
    public bool instantMovement;

    // The waypoint the marker stands on or is walking to.
    int current;

    void Start()
    {
        current = SavingScript.instance.lastCompletedWayPoint;
        target = current;
        PlaceMarker(wayPoints[current].position);
    }

    void Update()
    {
        if (instantMovement)
        {
            current = target;
            PlaceMarker(wayPoints[current].position);
            return;
        }

        Vector2 next = Vector2.MoveTowards(player.transform.position, wayPoints[current].position, speed * Time.deltaTime);
        PlaceMarker(next);

        // On reaching a waypoint, the next one toward the goal becomes the new destination.
        if (Vector2.Distance(next, wayPoints[current].position) < 0.01f && current != target)
        {
            current += target > current ? 1 : -1;
        }
    }

    /// <summary>
    /// Moves the marker in x and y only, keeping its z for draw order.
    /// </summary>
    void PlaceMarker(Vector2 position)
    {
        player.transform.position = new Vector3(position.x, position.y, player.transform.position.z);
    }
}
