/*
 * Spins the object about its z axis at speed degrees per second, independent of frame rate.
 */
using UnityEngine;
public class CircleRotation:MonoBehaviour{public float speed;void Update(){transform.Rotate(new Vector3(0,0,speed*Time.deltaTime));}}
