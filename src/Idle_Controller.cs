/*
 * Scene-wide singleton that owns all chicks and the list of buildings. On Start it recreates the
 * saved number of chicks and lets each restore its building. After 1.2 s it spawns any queued
 * chicks one every 0.2 s, adding each to the saved count. A second later it places unassigned
 * chicks into houses with free room. Houses call back into it to recompute total capacity and
 * reassign chicks after a purchase or upgrade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Idle_Controller : MonoBehaviour
{
    /// <summary>
    /// Order matters: a chick's saved buildingIdx is an index into this list.
    /// </summary>
    public List<Idle_HouseController> buildings;
    public List<Idle_ChickController> chicks;
    Idle_UI idle_UI;

    [SerializeField] private GameObject prefab_chick;
    [SerializeField] private GameObject prefab_heart;
    /// <summary>
    /// Index where queued chicks start in the chicks list.
    /// </summary>
    private int chicksPopulationOnStart;

    private static Idle_Controller instance = null;
    public static Idle_Controller Instance 
    {
        get { return instance; }
    }

    void Awake()
    {
        // Set in Awake so that other scripts can read Instance in their Start.
        instance = this;
    }

    void Start()
    {
        idle_UI = Idle_UI.Instance;

        PopulateChicksArray();
        StartCoroutine(AddChicksFromQueue());
    }

    private void PopulateChicksArray()
    {
        for (int i = 0; i < SavingScript.instance.chicks; i++)
        {
            GameObject ob = Instantiate(prefab_chick, Vector2.zero, Quaternion.identity);
            chicks.Add(ob.GetComponent<Idle_ChickController>());
            // sortingOrder follows idx, so later chicks draw on top.
            chicks[i].idx = i;
            chicks[i].GetComponent<SpriteRenderer>().sortingOrder = chicks[i].idx;
            chicks[i].Load();
        }
        chicksPopulationOnStart = SavingScript.instance.chicks;
    }

    private IEnumerator AddChicksFromQueue()
    {
        var wait = new WaitForSeconds(0.2f);
        // Gives saved chicks and houses time to load before newcomers arrive.
        yield return new WaitForSeconds(1.2f);
        for (int i = 0; i < SavingScript.instance.chicksInQueue; i++)
        {
            GameObject ob = Instantiate(prefab_chick, new Vector2(Random.Range(-25, 25), Random.Range(-25, 25)), Quaternion.identity);
            chicks.Add(ob.GetComponent<Idle_ChickController>());
            // Assumes the list holds exactly the chicks created by PopulateChicksArray. For
            // example, with 5 saved chicks, queue entry 0 gets idx 5.
            chicks[i + chicksPopulationOnStart].idx = i + chicksPopulationOnStart;
            chicks[i + chicksPopulationOnStart].GetComponent<SpriteRenderer>().sortingOrder = chicks[i + chicksPopulationOnStart].idx;
            chicks[i + chicksPopulationOnStart].spawnedFromSky = true;
            // Each arrival is added to the saved count at once, so the UI count rises one by one.
            SavingScript.instance.chicks++;

            idle_UI.UpdateTexts();

            yield return wait;
        }
        SavingScript.instance.chicksInQueue = 0;
        Invoke("AssignChicksToBuildings", 1f);
    }

    /// <summary>
    /// Puts each unassigned chick into the first built house in list order that has spare room. For
    /// example, with two level-1 houses (capacity 2 each) and three free chicks, two go to house 0
    /// and one goes to house 1. Chicks that find no room stay unassigned and are retried on the
    /// next call.
    /// </summary>
    public void AssignChicksToBuildings()
    {
        for (int i = 0; i < chicks.Count; i++)
        {
            if (!chicks[i].assigned)
            {
                for (int j = 0; j < buildings.Count; j++)
                {
                    // Relies on chicks_capacity having been refreshed by the house's UpdateTexts.
                    if (buildings[j].chicks < buildings[j].chicks_capacity && buildings[j].lvl > 0)
                    {
                        buildings[j].chicks += 1;
                        chicks[i].actual_target = buildings[j].gameObject;

                        Instantiate(prefab_heart, chicks[i].transform.position, Quaternion.identity);

                        chicks[i].buildingIdx = j;
                        chicks[i].assigned = true;
                        chicks[i].HeartAnim(); 

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recomputes the total capacity from the built houses only, so it must run after a house's
    /// capacity changes.
    /// </summary>
    public void CountMaxChicks()
    {
        SavingScript.instance.chicksMax = 0;
        for (int i = 0; i < buildings.Count; i++)
        {
            if (buildings[i].lvl > 0)
            {
                SavingScript.instance.chicksMax += buildings[i].chicks_capacity;
            }
        }
        Idle_UI.Instance.UpdateTexts();
    }
}
