/*
 * Picks up a carrot when a player-tagged collider enters its trigger while the game is not over,
 * then plays a sound, starts the pick animation, raises the UI carrot count and removes the carrot
 * 0.7 seconds later.
 */
using UnityEngine;
/// <summary>
/// The collected flag is set before CarrotCollected runs, so repeated trigger entries during the
/// 0.7 second delay still count the carrot only once.
/// </summary>
public class CarrotController:MonoBehaviour{Animator anim;UI ui;PlayerController playerController;bool collected;void Awake(){anim=GetComponent<Animator>();ui=FindObjectOfType<UI>();playerController=FindObjectOfType<PlayerController>();}public void CarrotCollected(){SoundManager.instance.PlayCarrotSoundSingle();gameObject.tag="CarrotCollected";anim.SetTrigger("Pick");Destroy(gameObject,0.7f);ui.carrotsCollected++;ui.UpdateCarrotCounter();}void OnTriggerEnter2D(Collider2D coll){if(coll.gameObject.CompareTag("MPlayer")&&!playerController.gameOver&&!collected){collected=true;CarrotCollected();}}}
