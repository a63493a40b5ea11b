/*
 * Holds per-level settings and, in Awake, fills a pool of fireball objects created at this
 * object's position and left inactive for others to activate.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_Manager : MonoBehaviour
{
    private static Level_Manager instance = null;
    public static Level_Manager Instance { get { return instance; } }

    public int levelNumber;
    public int reviveTime;

    public int numberOfFireballsToSpawn;
    public GameObject prefab_fireball;
    public List<GameObject> fireballs;

    private void Awake()
    {
        instance = this;
        InstantiateFireballs();
    }

    private void InstantiateFireballs()
    {
        // A fresh list replaces any list assigned in the Inspector; a count of zero or less leaves
        // it empty.
        fireballs = new List<GameObject>();

        for (int i = 0; i < numberOfFireballsToSpawn; i++)
        {
            var newFireball = Instantiate(prefab_fireball, transform.position, Quaternion.identity);
            fireballs.Add(newFireball);
            newFireball.SetActive(false);
        }
    }
}
