using UnityEngine;

/// <summary>
/// Becomes the level's spawn point when the player passes it; a respawned player runs along
/// spawnDirection.
/// </summary>
public class Checkpoint : MonoBehaviour
{
    public int spawnDirection = 1;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            GameManager.instance.LevelSpawnPoint = gameObject;
        }
    }
}
