/*
 * Opens or closes a door each time the player flips the lever by walking into its trigger toward
 * the lever's other side. leverState (true for left) chooses the lever animation. Each flip swaps
 * the door sprite and switches the door's BoxCollider2D, so a closed door blocks and an open one
 * lets the player through.
 */
using UnityEngine;

public class LeverController : MonoBehaviour
{
    [HideInInspector]
    public Animator anim;
    public bool leverState;
    public bool blocked;

    public GameObject doors;
    public Sprite sprite_door_open;
    public Sprite sprite_door_closed;
    public SpriteRenderer doorsRen;
    int change;
    public bool doorsClosed = true;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        // Keeps the last SpriteRenderer under doors whose GameObject has a parent; flips swap that
        // renderer's sprite.
        SpriteRenderer[] rens = doors.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer ren in rens)
        {
            if (ren.gameObject.transform.parent != null)
            {
                doorsRen = ren;
            }
        }
    }

    private void Start()
    {
        if (leverState == true)
        {
            anim.Play("Lever_left");
        }
        else
        {
            anim.Play("Lever_right");
        }

        // A door set open in the Inspector starts with the open sprite and with its collider
        // disabled.
        if (!doorsClosed)
        {
            doorsRen.sprite = sprite_door_open;
            doorsClosed = false;
            doors.GetComponentInChildren<BoxCollider2D>().enabled = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Player player = other.GetComponent<Player>();
            if (player != null)
            {
                OnPlayerTrigger(player);
            }
        }
    }

    private void OnPlayerTrigger(Player player)
    {
        // A flip needs movement toward the other side: moveX -1 on the right side sets left, and
        // moveX 1 on the left side sets right. Standing still or moving toward the current side
        // changes nothing.
        if (player.moveX == -1 && leverState == false)
        {
            leverState = true;
            //Left
            anim.Play("Lever_left");
            change = 1;
        }
        else if (player.moveX == 1 && leverState == true)
        {
            leverState = false;
            anim.Play("Lever_right");
            change = 1;

        }

        // change records that a flip happened in this call and is reset to 0, so the next trigger
        // starts clean.
        if (change == 1)
        {
            SoundManager.Instance.LeverSound();

            if (doorsClosed)
            {
                doorsRen.sprite = sprite_door_open;
                doorsClosed = false;
                doors.GetComponentInChildren<BoxCollider2D>().enabled = false;
            }
            else
            {
                doorsRen.sprite = sprite_door_closed;
                doorsClosed = true;
                doors.GetComponentInChildren<BoxCollider2D>().enabled = true;
            }

            change = 0;
        }

        
    }
}
