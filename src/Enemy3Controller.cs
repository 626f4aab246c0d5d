/*
 * Cycles an enemy's spikes on a timer and lets the player kill it only while they are down. The
 * Spikes coroutine waits spikesTimer, raises the spikes and tags the enemy Obstacle, waits again,
 * then lowers them and untags it. A player touch while not deadly stops the cycle, hides both
 * player checkers, bounces the player, adds to the kill count, checks the enemy achievement and
 * destroys the enemy after 0.5 seconds.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// Spikes is started by name so that StopCoroutine("Spikes") can stop it. With spikesTimer 2, the
/// spikes stay down 2 seconds, then up 2 seconds, repeating.
/// </summary>
public class Enemy3Controller:MonoBehaviour{Animator anim;public float spikesTimer;bool deadly;public GameObject playerCheckerL;public GameObject playerCheckerR;PlayerController playerController;void Awake(){anim=GetComponent<Animator>();playerController=FindObjectOfType<PlayerController>();}void Start(){StartCoroutine("Spikes");}IEnumerator Spikes(){while(true){yield return new WaitForSeconds(spikesTimer);anim.SetTrigger("SpikesUp");gameObject.tag="Obstacle";deadly=true;yield return new WaitForSeconds(spikesTimer);anim.SetTrigger("SpikesDown");gameObject.tag="Untagged";deadly=false;}}void OnCollisionEnter2D(Collision2D collision){if(collision.gameObject.CompareTag("MPlayer")&&!deadly){playerCheckerL.SetActive(false);playerCheckerR.SetActive(false);StopCoroutine("Spikes");anim.SetTrigger("Die");gameObject.tag="EnemyDied";playerController.JumpFromEnemy();SavingScript.instance.killedEnemies++;AchivementsManager.instance.CheckEnemiesAchivement();Invoke("Destroy",0.5f);}}void Destroy(){Destroy(gameObject);}}
