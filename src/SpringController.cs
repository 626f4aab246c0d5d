/*
 * Bounces a spring: StartAnim sets the animator's Up bool, and the coroutine clears it one second
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpringController : MonoBehaviour
{
    private Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void StartAnim()
    {
        StartCoroutine("AnimSprite");
    }

    IEnumerator AnimSprite()
    {
        anim.SetBool("Up", true);
        yield return new WaitForSeconds(1);
        anim.SetBool("Up", false);
    }
}
