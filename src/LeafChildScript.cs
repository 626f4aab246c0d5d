/*
 * Pushes the leaf along its own up direction with the given force whenever a player-tagged
 * collider enters its trigger.
 */
using UnityEngine;
public class LeafChildScript:MonoBehaviour{Rigidbody2D rigid;public float force=5;void Awake(){rigid=GetComponent<Rigidbody2D>();}public void OnTriggerEnter2D(Collider2D collision){if(collision.gameObject.CompareTag("MPlayer")){rigid.AddForce(transform.up*force);}}}
