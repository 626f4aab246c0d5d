/*
 * Records every lever's starting state in Start, and ResetState later flips back each lever that
 * differs from it.
 */
using UnityEngine;

public class ResetLever : MonoBehaviour
{
    public GameObject[] levers;

    bool[] defaultState;

    void Start()
    {
        defaultState = new bool[levers.Length];

        for (int i = 0; i < levers.Length; i++)
        {
            LeverController lc = levers[i].GetComponent<LeverController>();
            defaultState[i] = lc.leverState;
        }
    }

    public void ResetState()
    {
        for (int i = 0; i < levers.Length; i++)
        {
            LeverController lc = levers[i].GetComponent<LeverController>();

            // The lever is toggled rather than assigned, so MovePlatform runs once for each
            // changed lever and the animator's State follows the new value.
            if (lc.leverState != defaultState[i])
            {
                lc.leverState = !lc.leverState;
                lc.movingPlatformController.MovePlatform();
                lc.anim.SetBool("State", lc.leverState);
            }
        }
    }
}
