/*
 * Drives a cutscene chick that hops at random and wanders sideways. Start picks a first target
 * and, unless flyingActive is already set, launches the Fly loop, which applies an upward impulse
 * whenever touchGround is true. A ground-check child sets touchGround and firstGroundTouch on each
 * landing. Only after the first landing does Update walk the chick toward its target and flip the
 * sprite. Physics constraints are changed one second after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneChickController : MonoBehaviour
{
    private Rigidbody2D rigidbody;
    private SpriteRenderer renderer;

    [HideInInspector]
    public Animator animator;

    [SerializeField] private bool faceRight = true;

    [SerializeField]
    public GameObject actual_target;
    [SerializeField]
    private Vector2 temp_target;
    [SerializeField]
    private bool flyingActive;

    public bool targetSet;

    public bool touchGround = true;
    public bool firstGroundTouch;

    [SerializeField] private float move_speed;
    [SerializeField] private float fly_height;

    public int buildingIdx = -1;

    public int idx;

    private float currentX, lastX;

    private void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        rigidbody = GetComponent<Rigidbody2D>();

        animator = GetComponent<Animator>();
        
    }

    void Start()
    {
        SetNewTarget();
        Invoke("ActivateChick", 1f);

        if (!flyingActive)
        {
            StartCoroutine(Fly());
        }
    }
    void ActivateChick()
    {
        // Ends with only rotation frozen, because the second assignment replaces the first.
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
    void FlipSprite()
    {

        currentX = transform.position.x;

        // Compares against the x from the previous frame. An unchanged x takes the else branch and
        // sets flipX.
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
    void MoveToTarget()
    {
        if (targetSet)
        {
            // Only x moves toward the target. y is passed in as its current value, so vertical
            // motion from jumps and gravity is left to the rigidbody.
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(temp_target.x, transform.position.y), move_speed * Time.deltaTime);

            if (Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(temp_target.x, 0)) < .2f)
            {
                SetNewTarget();
            }
        }
    }
    void SetNewTarget()
    {
        targetSet = false;

        // This is the integer overload, so x is a whole number from -40 to 39. With actual_target
        // at x = 10 and a roll of -5, the new target x is 5.
        float x = Random.Range(-40, 40);
        

        if(actual_target != null)
        {
            temp_target = new Vector2(actual_target.transform.position.x + x, transform.position.y);
            targetSet = true;
        }
        else
        {
            temp_target = new Vector2(x, transform.position.y);
            targetSet = true;
        }
    }
    IEnumerator Fly()
    {
        flyingActive = true;
        while (true)
        {
            // Each check waits a random 0.5 to 2 seconds. A jump only happens if the ground check
            // has reported a landing since the last jump.
            float t = Random.Range(0.5f, 2f);
            if (touchGround)
            {
                rigidbody.AddForce(transform.up * fly_height * Random.Range(0.5f, 1.5f), ForceMode2D.Impulse);
                animator.SetBool("fly", false);
                touchGround = false;
            }

            yield return new WaitForSeconds(t);
        }
    }
}
