using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While spawning is set, a barrel appears here every interval seconds. Barrels the
/// BarrelsDestroyer switched off are reused before new copies are made.
/// </summary>
public class BarrelsInstantiate : MonoBehaviour
{
    public bool spawning;
    public GameObject barrel;
    public float interval;

    List<GameObject> barrels = new List<GameObject>();
    float timer;

    void Update()
    {
        if (!spawning)
        {
            return;
        }

        timer += Time.deltaTime;

        if (timer >= interval)
        {
            timer = 0;
            Spawn();
        }
    }

    void Spawn()
    {
        // Barrels killed by the player are destroyed, not switched off, so they are dropped.
        barrels.RemoveAll(b => b == null);

        for (int i = 0; i < barrels.Count; i++)
        {
            if (!barrels[i].activeInHierarchy)
            {
                barrels[i].transform.position = transform.position;
                barrels[i].SetActive(true);
                return;
            }
        }

        barrels.Add(Instantiate(barrel, transform.position, Quaternion.identity));
    }
}
