/*
 * Drives the Legstate animator bool from trigger contact, and each frame sets the leg collider's x
 * offset to -13 times the player's facing value so the leg stays on the side the player faces.
 */
using UnityEngine;
/// <summary>
/// Any collider, not only the player, sets the flag on entry, and any exit clears it.
/// </summary>
public class Enemy2LegController:MonoBehaviour{Animator anim;BoxCollider2D legCollider;PlayerController playerController;bool legstate;void Awake(){anim=GetComponent<Animator>();playerController=FindObjectOfType<PlayerController>();legCollider=GetComponent<BoxCollider2D>();}void Update(){legCollider.offset=new Vector2(-13*playerController.groundState.faceInt,legCollider.offset.y);anim.SetBool("Legstate",legstate);}public void OnTriggerEnter2D(Collider2D collision){legstate=true;}public void OnTriggerExit2D(Collider2D collision){legstate=false;}}
