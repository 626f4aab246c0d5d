/*
 * Hides its object two seconds after each enable, so re-enabling it shows it again for two
 * seconds.
 */
using UnityEngine;
public class InfoHandController:MonoBehaviour{void UnactiveGameObject(){gameObject.SetActive(false);}void OnEnable(){Invoke("UnactiveGameObject",2f);}}
