/*
 * Stores this checkpoint's number and spawn side on the player controller each time a
 * player-tagged collider enters its trigger, so the last checkpoint entered is the active one.
 */
using UnityEngine;
public class CheckpointController:MonoBehaviour{PlayerController playerController;public int checkPointNumber;public int spawnSide=1;void Awake(){playerController=FindObjectOfType<PlayerController>();}void OnTriggerEnter2D(Collider2D collider){if(collider.CompareTag("MPlayer")){playerController.activeCheckpoint=checkPointNumber;playerController.checkPointSide=spawnSide;}}}
