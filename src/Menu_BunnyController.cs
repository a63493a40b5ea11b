/*
 * Animates the map bunny and advances its target level. Update compares this frame's x with the
 * previous one, flips the sprite toward the direction of travel and emits particles only while x
 * changes. On Start after a victory, targetLvl in SavingScript is raised by one if the next level
 * and its world are open. Trigger callbacks record the level of the waypoint being touched. When
 * that level is targetLvl, they stop the bunny, show the play button and keep it pinned to the
 * waypoint.
 */
using UnityEngine;

public class Menu_BunnyController : MonoBehaviour
{
    public float bunnyYPosOnWaypoint;
    public float bunnyYPosOnCurve;
    private SavingScript savingScript;
    private Menu_LvlSelection menu_LvlSelection;

    [SerializeField] private GameObject particle_object;
    private ParticleSystem part_system;

    float currentX;
    float lastX;

    public bool moving = true;

    private void Awake()
    {
        part_system = particle_object.GetComponent<ParticleSystem>();
    }

    void Start()
    {
        savingScript = SavingScript.instance;
        menu_LvlSelection = Menu_LvlSelection.Instance;
        MoveBunnyToNextLevel();
    }

    void Update()
    {
        // lastX still holds last frame's x here, so comparing currentX with it tells which way the
        // bunny moved since the previous frame.
        currentX = transform.position.x;
        ParticleSystem.EmissionModule em = part_system.emission;

        if (currentX < lastX)
        {
            BunnyRotation(false);
            em.enabled = true;
        }
        if (currentX > lastX)
        {
            BunnyRotation(true);
            em.enabled = true;
        }
        if (currentX == lastX)
        {
            em.enabled = false;
        }

        lastX = transform.position.x;
    }

    private void BunnyRotation(bool faceRight)
    {
        if (faceRight)
        {
            // A scale x of -1 mirrors the sprite, so the same art faces left.
            transform.localScale = new Vector2(1, 1);
        }
        else
        {
            transform.localScale = new Vector2(-1, 1);
        }
    }

    //This function is only active while entering map scene to move bunny to the next level
    private void MoveBunnyToNextLevel()
    {
        // Both checks must pass before targetLvl moves, so opening the map any other way keeps the
        // previous target.
        if(savingScript.openMapAfterVictory)
        if (CheckIfCanGoToNextLevel())
        {
            savingScript.targetLvl++;
        }
    }

    private bool CheckIfCanGoToNextLevel()
    {
        // Example: with completedLvls 3 and targetLvl 3, the level check passes and the world of
        // waypoint 4 is looked up in unlockedLocks, where 0 means locked. With targetLvl 4, the
        // check fails straight away.
        if (savingScript.completedLvls >= savingScript.targetLvl)
        {
            Debug.Log("CAN MOVE BUNNY: level unlocked");

            if (savingScript.unlockedLocks[Menu_WaypointStorage.Instance.waypoints[savingScript.targetLvl+1].GetComponent<Menu_WaypointController>().worldNumber] == 0)
            {
                Debug.Log("CAN'T MOVE BUNNY: world locked");
                return false;
            }
            else
            {
                Debug.Log("CAN MOVE BUNNY: world unlocked");
                return true;
            }
        }
        else
        {
            Debug.Log("CAN'T MOVE BUNNY: level locked");
            return false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("menu_waypoint"))
        {
            savingScript.activeLvl = collision.GetComponentInParent<Menu_WaypointController>().lvlNumber;
        }
        // This check runs for every collider that enters, not only waypoints. If the collider is
        // untagged, activeLvl keeps its last value.
        if(savingScript.activeLvl==savingScript.targetLvl)
        {
            moving = false;
            SoundManager.Instance.StopBunnyMovementSound_Map();
            menu_LvlSelection.button_play.SetActive(true);
        }

    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Any trigger exit restarts the movement sound, whatever the collider's tag.
        SoundManager.Instance.StartBunnyMovementSound_Map();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(!moving && collision.CompareTag("menu_waypoint"))
        {
            // While stopped, each physics step centres the bunny horizontally on the waypoint and
            // holds it bunnyYPosOnWaypoint below the waypoint's centre.
            transform.position = new Vector2(collision.transform.position.x, collision.transform.position.y-bunnyYPosOnWaypoint);
        }
    }
}
