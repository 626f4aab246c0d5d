/*
 * Plays Open and Close animator triggers; Open deactivates the object 0.8 s later unless a later
 * Close cancels that pending deactivation.
 */
using UnityEngine;

public class ZoomingCircleController : MonoBehaviour 
{
	private Animator anim;

	private void Awake()
	{
		anim = GetComponent<Animator>();
	}

	public void Open()
	{
		anim.ResetTrigger("Open");
		anim.SetTrigger("Open");

		Invoke("UnactiveObject",0.8f);
	}

	public void Close()
	{
		CancelInvoke("UnactiveObject");
		anim.ResetTrigger("Close");
		anim.SetTrigger("Close");
	}

	private void UnactiveObject()
	{
		this.gameObject.SetActive(false);
	}
}
