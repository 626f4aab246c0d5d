using UnityEngine;

/// <summary>
/// Platform or door that travels between its start position and endPosition at speed. Each
/// MovePlatform call sends it to the other end.
/// </summary>
public class MovingPlatformController : MonoBehaviour
{
    public Vector2 endPosition;
    public float speed;

    Vector2 startPosition;
    Vector2 destination;
    bool toEnd;

    void Awake()
    {
        startPosition = transform.position;
        destination = startPosition;
    }

    void Update()
    {
        Vector2 next = Vector2.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        transform.position = new Vector3(next.x, next.y, transform.position.z);
    }

    public void MovePlatform()
    {
        toEnd = !toEnd;
        destination = toEnd ? endPosition : startPosition;
    }
}
