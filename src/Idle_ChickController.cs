/*
 * Drives one chick: it hops with physics impulses and walks sideways toward a random point near
 * its assigned building, or near the world origin while it has none. Idle_Controller creates it,
 * calls Load to restore its saved building, and later sets actual_target through
 * AssignChicksToBuildings. The Fly coroutine and Idle_ChickGroundCheck share touchGround: a hop
 * clears it and landing on the floor sets it again. Walking only starts once the ground check has
 * set firstGroundTouch. The chosen building index is written back whenever SavingScript raises its
 * save event.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Idle_ChickController : MonoBehaviour
{
    [SerializeField] private bool faceRight = true;

    private Rigidbody2D rigidbody;
    private SpriteRenderer renderer;
    [HideInInspector]public Animator animator;
    private Animator anim_heart;

    /// <summary>
    /// Building the chick wanders around; null means it roams around x = 0. Idle_Controller assigns
    /// it, and so does Load.
    /// </summary>
    [SerializeField] public GameObject actual_target;
    [SerializeField] private GameObject heart;
    /// <summary>
    /// Current walk goal; only its x is used for movement.
    /// </summary>
    [SerializeField] private Vector2 temp_target;
    /// <summary>
    /// Guards Start so that only one Fly coroutine runs.
    /// </summary>
    [SerializeField] private bool flyingActive;

    public bool targetSet;
    public bool firstGroundTouch;
    public bool assigned;
    public bool spawnedFromSky;

    [SerializeField] private float move_speed;
    [SerializeField] private float fly_height;
    /// <summary>
    /// Position in Idle_Controller.chicks, and part of the save key.
    /// </summary>
    public int idx;

    float currentX;
    float lastX;

    public bool touchGround = true;
    /// <summary>
    /// Index into Idle_Controller.buildings, or -1 when the chick has no building. This value is
    /// what gets saved.
    /// </summary>
    public int buildingIdx = -1;

    void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        rigidbody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        anim_heart = heart.GetComponent<Animator>();
    }

    void Start()
    {
        SetNewTarget();

        animator.Play("ChickSpawn");
        // Leaves the spawn animation one second before the physics constraints are changed.
        Invoke("ActivateChick", 1f);
        if (!flyingActive)
        {
            StartCoroutine(Fly());
        }
    }
    private void ActivateChick()
    {
        // The end result is that only rotation stays frozen, so the body can move freely.
        rigidbody.constraints = RigidbodyConstraints2D.None;
        rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    void Update()
    {
        if (firstGroundTouch)
        {
            MoveToTarget();
            FlipSprite();
        }
    }
    /// <summary>
    /// Faces the sprite by comparing x with the previous frame. lastX starts at 0, so the first
    /// frame compares against the origin.
    /// </summary>
    private void FlipSprite()
    {
        currentX = transform.position.x;
        if (currentX > lastX)
        {
            renderer.flipX = false;
            faceRight = false;
        }
        else
        {
            renderer.flipX = true;
            faceRight = true;
        }
        lastX = transform.position.x;
    }
    private void MoveToTarget()
    {
        if (targetSet == true)
        {
            // Moves horizontally only and keeps the current y, so gravity and the hop impulses
            // control height.
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(temp_target.x, transform.position.y), move_speed * Time.deltaTime);
            // Compares x only. Once within 0.2 units, a new wander point is picked, so the chick
            // keeps pacing.
            if (Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(temp_target.x, 0)) < 0.2f)
            {
                SetNewTarget();
            }
        }
    }
    private void SetNewTarget()
    {
        targetSet = false;
        // The int overload returns -40 to 39. For example, a building at x = 100 with rand = -12
        // gives a target of 88.
        float rand = Random.Range(-40, 40);

        if (actual_target != null)
        {
            temp_target = new Vector2(actual_target.transform.position.x + rand, transform.position.y);
            targetSet = true;
        }
        else
        {
            temp_target = new Vector2(rand, transform.position.y);
            targetSet = true;
        }
    }
    /// <summary>
    /// Every 0.5–2 s it checks for ground contact. If the chick has landed, it gets an upward
    /// impulse of fly_height scaled by 0.5–1.5, and it is marked airborne until the ground check
    /// fires again.
    /// </summary>
    private IEnumerator Fly()
    {
        flyingActive = true;
        while (true)
        {
            float rand = Random.Range(0.5f, 2f);
            if (touchGround == true)
            {
                rigidbody.AddForce(transform.up * fly_height * Random.Range(0.5f, 1.5f), ForceMode2D.Impulse);
                animator.SetBool("fly", false);
                touchGround = false;
            }

            yield return new WaitForSeconds(rand);
        }
    }

    /// <summary>
    /// Shows the heart child for one second; Idle_Controller calls this when it assigns a building.
    /// </summary>
    public void HeartAnim()
    {
        heart.SetActive(true);
        anim_heart.Play("HeartSpawn");
        Invoke("HideHeart", 1f);
    }
    private void HideHeart()
    {
        heart.SetActive(false);
    }

    private void Save()
    {
        SavingScript.instance.SaveInt(buildingIdx, "C2" + idx);
    }
    /// <summary>
    /// Idle_Controller calls this right after instantiation and after idx is set. A saved index
    /// must still match the order of the buildings list.
    /// </summary>
    public void Load()
    {
        buildingIdx = SavingScript.instance.LoadInt("C2" + idx, -1);
        if (buildingIdx != -1)
        {
            assigned = true;
            actual_target = Idle_Controller.Instance.buildings[buildingIdx].gameObject;
            // Restores the building's occupant count, which is not saved on the building itself.
            Idle_Controller.Instance.buildings[buildingIdx].chicks += 1;
            // Places the chick 5 units above its building so it drops onto the floor.
            transform.position = new Vector2(actual_target.transform.position.x, actual_target.transform.position.y + 5);
        }
        else
        {
            if (spawnedFromSky == false)
            {
                // Unassigned chicks from the save start near the centre at a fixed floor height.
                // Chicks spawned from the queue keep their sky position.
                transform.position = new Vector2(Random.Range(-10f, 10f), -114.5f);
            }
        }
    }


    void OnEnable()
    {
        // Subscribing only while enabled keeps disabled chicks from writing save data.
        SavingScript.saveAllDataEvent += Save;
    }
    void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
    }
}
