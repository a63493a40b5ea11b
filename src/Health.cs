/*
 * A component with one public float, health, and no behaviour.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    public float health;
}
