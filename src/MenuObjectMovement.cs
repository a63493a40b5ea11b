/*
 * Slides a UI element to endPos after a start delay, then bobs it between two idle points. Start
 * schedules CanMoveInvoke after delayTime, which sets canMove. Update then eases toward endPos
 * until it is within 0.1 units, and at that point swaps canMove for idle. ResetPosition clears
 * both flags and snaps back to origPos, but it does not schedule the delay again.
 */
using UnityEngine;

public class MenuObjectMovement : MonoBehaviour
{
    [SerializeField] float smoothTime = 0.5f;
    [SerializeField] float delayTime = 0.5f;
    [SerializeField] float idleTime = 0.5f;

    private RectTransform rectTransform;
    /// <summary>
    /// Holds SmoothDamp's velocity between frames. It is not reset when a move ends or when
    /// ResetPosition runs.
    /// </summary>
    private Vector3 buttonVelocity = Vector3.zero;

    [SerializeField] private Vector2 endPos;
    [SerializeField] private Vector2 origPos;
    [SerializeField] private Vector2 idlePos1;
    [SerializeField] private Vector2 idlePos2;

    public bool canMove = false;
    public bool idle = false; 
    /// <summary>
    /// In the idle state, p picks the target: it turns true when the element reaches idlePos1 and
    /// false when it reaches idlePos2.
    /// </summary>
    public bool p;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        Invoke("CanMoveInvoke", delayTime);
    }

    public void ResetPosition()
    {
        canMove = false;
        idle = false;
        rectTransform.localPosition = origPos;
    }

    private void CanMoveInvoke()
    {
        canMove = true;
    }

    private void Update()
    {
        if (idle && !canMove)
        {
            if (Vector2.Distance(rectTransform.localPosition, new Vector3(idlePos1.x, idlePos1.y, 0)) < 0.1f && !p)
            {
                p = true;
            }
            if (Vector2.Distance(rectTransform.localPosition, new Vector3(idlePos2.x, idlePos2.y, 0)) < 0.1f && p)
            {
                p = false;
            }

            if (p)
            {
                // MoveTowards moves at most idleTime units per frame, so idleTime is a per-frame
                // speed, not a duration. With 0.5, a 10-unit gap takes 20 frames.
                rectTransform.localPosition = Vector3.MoveTowards(rectTransform.localPosition, idlePos2, idleTime);
            }
            else
            {
                rectTransform.localPosition = Vector3.MoveTowards(rectTransform.localPosition, idlePos1, idleTime);
            }
        }

        if (canMove)
        {
            // The z value is ignored because Vector2.Distance compares only x and y.
            if (Vector2.Distance(rectTransform.localPosition, new Vector3(endPos.x, endPos.y, 0)) > 0.1f)
            {
                rectTransform.localPosition = Vector3.SmoothDamp(rectTransform.localPosition, endPos, ref buttonVelocity, smoothTime);
            }
            else
            {
                canMove = false;
                idle = true;
            }
        }
    }
}
