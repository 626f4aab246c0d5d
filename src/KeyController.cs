/*
 * Counts a key once when KeyCollected is called: it retags the key, plays the exit animation,
 * raises the UI key count and destroys the key after 0.7 seconds. Later calls do nothing.
 */
using UnityEngine;
public class KeyController:MonoBehaviour{bool keyCollect;Animator anim;UI ui;void Awake(){anim=GetComponent<Animator>();ui=FindObjectOfType<UI>();}public void KeyCollected(){if(!keyCollect){gameObject.tag="KeyCollected";anim.SetTrigger("Exit");ui.keysCollected++;ui.UpdateKeysCounter();keyCollect=true;Destroy(gameObject,0.7f);}}}
