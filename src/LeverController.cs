using UnityEngine;

/// <summary>
/// Lever the player flips by touching it. Each flip sends its platform to the other end; blocked
/// stops further flips.
/// </summary>
public class LeverController : MonoBehaviour
{
    public bool leverState;
    public bool blocked;
    public MovingPlatformController movingPlatformController;
    public Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("MPlayer") && !blocked)
        {
            leverState = !leverState;
            anim.SetBool("State", leverState);
            movingPlatformController.MovePlatform();
            SoundManager.instance.PlaySingle(SoundManager.instance.lever, SoundManager.instance.otherSource);
        }
    }
}
