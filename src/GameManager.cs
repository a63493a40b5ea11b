using UnityEngine;

/// <summary>
/// Holds the level's spawn point: the start, or the last checkpoint the player passed.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;

    public GameObject LevelSpawnPoint;

    private void Awake()
    {
        instance = this;
    }
}
