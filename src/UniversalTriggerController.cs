/*
 * Invokes the inspector-assigned UnityEvent when an MPlayer-tagged collider enters, and blocks
 * re-triggering until that collider exits again.
 */
using UnityEngine;
using UnityEngine.Events;

public class UniversalTriggerController : MonoBehaviour 
{
	public UnityEvent methods;

	private bool blockCollisions;

	private void OnTriggerEnter2D (Collider2D coll)
	{
		if(coll.CompareTag("MPlayer"))
		{
			if(!blockCollisions)
			{
				blockCollisions = true;
				methods.Invoke();
			}

		}

	}

	private void OnTriggerExit2D (Collider2D coll)
	{
		if(coll.CompareTag("MPlayer"))
		{
			if(blockCollisions)
			{
				blockCollisions = false;
			}
		}
	}
}
