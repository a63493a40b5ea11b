/*
 * Removes the block when a player reaches it from below. A trigger entry hands a Player to a test:
 * either the entering object is tagged Player, or it is tagged PlayerColl and its Player is found
 * among its children. The test probes a thin strip under the block's collider for player_layer and
 * also requires the player to be within two units horizontally. Only when both hold is the block
 * destroyed.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Level_DestructionBlock : MonoBehaviour
{

    [SerializeField]
    [Header("Collider")]
    protected Collider2D myCollider;

    [Header("Collision Layers")]
    public LayerMask solid_layer;
    public LayerMask oneway_layer;
    public LayerMask ladder_layer;
    public LayerMask player_layer;

    //-------------------------------------

    void Awake()
    {
        if (myCollider == null)
        {
            myCollider = GetComponent<Collider2D>();

            if (myCollider == null)
            {
                Debug.Log("This block has no Collider2D component");
                return;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Player player = other.GetComponent<Player>();

            if (player != null)
            {
                OnPlayerTrigger(player);
            }
        }
        if (other.CompareTag("PlayerColl"))
        {
            Player player = other.GetComponentInChildren<Player>();

            if (player != null)
            {
                OnPlayerTrigger(player);
            }
        }
    }

    void OnPlayerTrigger(Player player)
    {
        // The down probe checks for the player layer just beneath the block's bottom edge.
        if (CheckColInDir(Vector2.down, player_layer))
        {
            // Both bounds are strict around the block's pivot: with the block at x = 10, a player
            // at 11.5 passes and one at 12 does not.
            if (player.transform.position.x < transform.position.x + 2f &&
               player.transform.position.x > transform.position.x - 2f)
            {
                Destroy(gameObject);
            }
        }
    }

    //-------------------------------------

    public bool CheckColInDir(Vector2 dir, LayerMask layer)
    {
        Vector2 c1 = Vector2.zero;
        Vector2 c2 = Vector2.zero;
        // x is tested before y, so a diagonal direction probes a side; a zero direction leaves
        // both corners at the origin.
        if (dir.x > 0)
        {
            c1 = new Vector2(myCollider.bounds.center.x + myCollider.bounds.extents.x, myCollider.bounds.center.y + myCollider.bounds.extents.y - 0.1f);
            c2 = new Vector2(myCollider.bounds.center.x + myCollider.bounds.extents.x + 0.1f, myCollider.bounds.center.y - myCollider.bounds.extents.y + 0.1f);
        }
        else if (dir.x < 0)
        {
            c1 = new Vector2(myCollider.bounds.center.x - myCollider.bounds.extents.x - 0.1f, myCollider.bounds.center.y + myCollider.bounds.extents.y - 0.1f);
            c2 = new Vector2(myCollider.bounds.center.x - myCollider.bounds.extents.x, myCollider.bounds.center.y - myCollider.bounds.extents.y + 0.1f);
        }
        else if (dir.y > 0)
        {
            c1 = new Vector2(myCollider.bounds.center.x - myCollider.bounds.extents.x + 0.1f, myCollider.bounds.center.y + myCollider.bounds.extents.y + 0.1f);
            c2 = new Vector2(myCollider.bounds.center.x + myCollider.bounds.extents.x - 0.01f, myCollider.bounds.center.y + myCollider.bounds.extents.y);
        }
        else if (dir.y < 0)
        {
            // The downward strip is 0.1 tall and inset 0.1 at each end: bounds centred at (0,0)
            // with extents (0.5,0.5) give corners (-0.4,-0.5) and (0.4,-0.6).
            c1 = new Vector2(myCollider.bounds.center.x - myCollider.bounds.extents.x + 0.1f, myCollider.bounds.center.y - myCollider.bounds.extents.y);
            c2 = new Vector2(myCollider.bounds.center.x + myCollider.bounds.extents.x - 0.1f, myCollider.bounds.center.y - myCollider.bounds.extents.y - 0.1f);
        }

        return Physics2D.OverlapArea(c1, c2, layer, -Mathf.Infinity, Mathf.Infinity);
    }
}
