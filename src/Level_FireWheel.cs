/*
 * Spins a list of fireballs around this object every frame at rotationSpeed degrees per second, in
 * the direction set by the sign of rotationDir.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_FireWheel : MonoBehaviour {

    [SerializeField]
    private int rotationDir; //-1, 1
    public List<GameObject> fireballs;
    [SerializeField]
    private float rotationSpeed;
    public Vector3 dupa;

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        Rotate();
	}

    void Rotate()
    {
        for (int i = 0; i < fireballs.Count; i++)
        {
            fireballs[i].transform.RotateAround(transform.position, new Vector3(0, 0, rotationDir), rotationSpeed * Time.deltaTime);
            // Undoing the spin that RotateAround adds keeps each fireball's facing fixed while it
            // orbits.
            fireballs[i].transform.Rotate(new Vector3(0, 0, -rotationDir), rotationSpeed * Time.deltaTime);
        }
    }
}
