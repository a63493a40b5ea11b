/*
 * Collects every direct child of this object, in hierarchy order, into waypoints during Awake. It
 * exposes itself as Instance so scripts can index waypoints by level, as Menu_BunnyController does
 * with targetLvl + 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu_WaypointStorage : MonoBehaviour
{
    #region Singleton

    private static Menu_WaypointStorage instance = null;
    public static Menu_WaypointStorage Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        FindWaypoints();
    }

    #endregion

    public List<GameObject> waypoints;

    private void FindWaypoints()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            waypoints.Add(transform.GetChild(i).gameObject);
        }
    }
}
