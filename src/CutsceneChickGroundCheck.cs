/*
 * Ground sensor for a cutscene chick. When its trigger touches the assigned floor object, it marks
 * the parent controller as landed, enables its walking and sets the fly animation flag.
 */
using UnityEngine;

public class CutsceneChickGroundCheck : MonoBehaviour
{
    private CutsceneChickController cutscene_ChickController;

    public GameObject floor;

    private void Awake()
    {
        cutscene_ChickController = GetComponentInParent<CutsceneChickController>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        
        if(collision.gameObject == floor)
        {
            cutscene_ChickController.touchGround = true;
            cutscene_ChickController.firstGroundTouch = true;
            cutscene_ChickController.animator.SetBool("fly", true);
        }
    }
}
