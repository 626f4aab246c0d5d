/*
 * Moves the object upward at speed units per second and destroys it after five seconds or when the
 * main menu raises openLevelSelectEvent, whichever comes first.
 */
using UnityEngine;
/// <summary>
/// DestroyGO unsubscribes before destroying, so the event no longer refers to the removed object.
/// </summary>
public class LeavesController:MonoBehaviour{public float speed;void OnEnable(){FindObjectOfType<MainMenu>().openLevelSelectEvent+=DestroyGO;Invoke("DestroyGO",5f);}void Update(){transform.position+=new Vector3(0,speed*Time.deltaTime,0);}void DestroyGO(){FindObjectOfType<MainMenu>().openLevelSelectEvent-=DestroyGO;Destroy(gameObject);}}
