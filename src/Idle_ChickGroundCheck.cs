/*
 * Sits on a child trigger of a chick. On touching a collider tagged "Floor" it marks the parent
 * chick as grounded, which allows the next hop and starts the walking that Update gates on
 * firstGroundTouch.
 */
using UnityEngine;

public class Idle_ChickGroundCheck : MonoBehaviour
{
    private Idle_ChickController idle_ChickController;

    void Awake()
    {
        idle_ChickController = GetComponentInParent<Idle_ChickController>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Floor"))
        {
            idle_ChickController.touchGround = true;
            idle_ChickController.firstGroundTouch = true;
            // Sets the "fly" bool to true on landing; the Fly coroutine clears it when it hops.
            idle_ChickController.animator.SetBool("fly", true);
        }
    }
}
