using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShake : MonoBehaviour
{
    Vector3 _originalPos;
    bool _shaking;
    public static ScreenShake _instance;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Uses the last ScreenShake to run Awake; none in the scene gives a null reference. Restarting
    /// stops a running shake and keeps its rest position, so the new shake returns there.
    /// </summary>
    public static void Shake(float duration, float amount)
    {
        if (!_instance._shaking)
            _instance._originalPos = _instance.transform.position;
        _instance._shaking = true;
        _instance.StopAllCoroutines();
        _instance.StartCoroutine(_instance.cShake(duration, amount));
    }

   public IEnumerator cShake(float duration, float amount)
    {
        float endTime = Time.time + duration;

        while (Time.time < endTime)
        {
            // Random offset within a sphere of radius amount; the z offset also moves the camera
            // in depth.
            transform.position = _originalPos + Random.insideUnitSphere * amount;

            duration -= Time.deltaTime;

            yield return null;
        }

        // Restores the captured position when time runs out.
        transform.position = _originalPos;
        _shaking = false;
    }
}
