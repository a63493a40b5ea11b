using UnityEngine;

/// <summary>
/// The runner. It runs along x at moveX times its speed while it is alive and has not reached the
/// flag; playerStart tells whether the run has been started by a tap.
/// </summary>
public class Player : MonoBehaviour
{
    private static Player instance = null;
    public static Player Instance { get { return instance; } }

    public int moveX;
    public bool playerStart;
    public bool playerDead;
    public bool playerVictory;

    [SerializeField] private float speed = 40f;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (!playerDead && !playerVictory)
        {
            transform.position += new Vector3(moveX * speed * Time.deltaTime, 0);
        }
    }

    public void StartPlayerRun(int dir)
    {
        moveX = dir;
        if (dir != 0)
        {
            TurnSprite(dir);
        }
    }

    /// <summary>
    /// Faces the player along dir: 1 right, -1 left.
    /// </summary>
    public void TurnSprite(int dir)
    {
        transform.localScale = new Vector3(dir, 1, 1);
    }

    public void Die()
    {
        // A dead player is not killed again.
        if (playerDead)
        {
            return;
        }
        playerDead = true;
        playerStart = false;
        moveX = 0;
        Level_UI.Instance.RevivePanelStatus(true);
    }

    public void Respawn()
    {
        playerDead = false;
        transform.position = GameManager.instance.LevelSpawnPoint.transform.position;
        Level_UI.Instance.TapToStartStatus(true);
    }
}
