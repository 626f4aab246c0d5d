/*
 * Destroys its object 0.6 seconds after the object is enabled.
 */
using UnityEngine;
public class FlagSparkleController:MonoBehaviour{void OnEnable(){Destroy(gameObject,0.6f);}}
