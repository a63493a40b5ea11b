/*
 * Moves a hazard in a straight line, kills any living player it touches, and deactivates itself
 * 0.6 seconds after hitting a Floor object. Floor contacts are ignored for 0.2 seconds after each
 * enable, because OnEnable clears activeCollider.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Level_Fireball : MonoBehaviour {

    public Vector2 direction;
    public float speed;
    private bool activeCollider = true;

    // Update is called once per frame
    void Update()
    {
        // direction is not normalised, so its length scales the speed: (1,0) at speed 5 travels 5
        // units per second.
        transform.position += new Vector3(direction.x * speed * Time.deltaTime, direction.y * speed * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Floor") && activeCollider)
        {
            Invoke("SetActiveFalse", 0.6f);
        }
        if (other.CompareTag("Player"))
        {
            Player player = other.GetComponent<Player>();

            if (player != null)
            {
                OnPlayerTrigger(player);
            }
        }
    }

    void OnPlayerTrigger(Player player)
    {
        if (!player.playerDead)
        {
            player.Die();
        }
    }

    void OnEnable()
    {
        activeCollider = false;
        Invoke("SetColliderActive", 0.2f);
    }
    void SetColliderActive()
    {
        activeCollider = true;
    }
    void SetActiveFalse()
    {
        gameObject.SetActive(false);
    }
}
