using UnityEngine;

/// <summary>
/// The chasing boss of levels 9 and 41: while it can move it closes in on the player along x.
/// </summary>
public class Boss_1 : MonoBehaviour
{
    private static Boss_1 instance = null;
    public static Boss_1 Instance { get { return instance; } }

    public bool canMove;
    [SerializeField] private float speed = 30f;

    private Vector3 startPos;

    private void Awake()
    {
        instance = this;
        startPos = transform.position;
    }

    private void Update()
    {
        if (canMove)
        {
            float x = Mathf.MoveTowards(transform.position.x, Player.Instance.transform.position.x, speed * Time.deltaTime);
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }
    }

    public void Respawn()
    {
        transform.position = startPos;
    }
}
