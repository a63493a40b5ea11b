using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The farm's camera: it slides along x between its stops, jumps at once to instantPos when
/// instantMove is set, and shakes on request while introActive is false.
/// </summary>
public class CameraMovementMenu : MonoBehaviour
{
    private static CameraMovementMenu instance = null;
    public static CameraMovementMenu Instance { get { return instance; } }

    [SerializeField] private List<float> stops;
    [SerializeField] private float speed = 200f;
    [SerializeField] private float shakeStrength = 2f;

    public Vector2 instantPos;
    public bool instantMove;
    public bool introActive;

    private int actualStop;
    private bool moving;
    private float shakeTime;
    private Vector3 basePos;

    private void Awake()
    {
        instance = this;
        basePos = transform.position;
    }

    private void Update()
    {
        if (instantMove)
        {
            instantMove = false;
            moving = false;
            basePos = new Vector3(instantPos.x, instantPos.y, basePos.z);
        }
        else if (moving)
        {
            basePos = Vector3.MoveTowards(basePos, new Vector3(stops[actualStop], basePos.y, basePos.z), speed * Time.deltaTime);
            moving = basePos.x != stops[actualStop];
        }

        Vector3 shake = Vector3.zero;
        if (shakeTime > 0 && !introActive)
        {
            shakeTime -= Time.deltaTime;
            shake = new Vector3(Random.Range(-shakeStrength, shakeStrength), Random.Range(-shakeStrength, shakeStrength));
        }
        transform.position = basePos + shake;
    }

    /// <summary>
    /// One stop to the left, or to the right, within the first and the last stop.
    /// </summary>
    public void StartMoveToPoint(bool left)
    {
        StartMoveToExactPoint(Mathf.Clamp(actualStop + (left ? -1 : 1), 0, stops.Count - 1));
    }

    public void StartMoveToExactPoint(int point)
    {
        actualStop = point;
        moving = true;
    }

    public void Shake(float seconds)
    {
        shakeTime = seconds;
    }
}
