/*
 * Kills a Player whose collider enters this object's 2D trigger, after checking for both the
 * Player tag and the Player component.
 */
using UnityEngine;

public class Level_KillPlayer : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Player _player = other.GetComponent<Player>();

            if (_player != null)
            {
                OnPlayerTrigger(_player);
            }
        }
    }

    private void OnPlayerTrigger(Player player)
    {
        player.Die();
    }
}
