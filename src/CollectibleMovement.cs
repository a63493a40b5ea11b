using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries its children (the pickups) along its path points, round and round, while moving is set.
/// A collected pickup clears moving.
/// </summary>
public class CollectibleMovement : MonoBehaviour
{
    public bool moving = true;
    public List<Vector2> points;
    public float speed = 10f;

    private int nextPoint;

    private void Update()
    {
        if (moving && points.Count > 0)
        {
            transform.position = Vector2.MoveTowards(transform.position, points[nextPoint], speed * Time.deltaTime);
            if (Vector2.Distance(transform.position, points[nextPoint]) < 0.01f)
            {
                nextPoint = (nextPoint + 1) % points.Count;
            }
        }
    }
}
