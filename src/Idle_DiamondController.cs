/*
 * Makes a clickable collect icon. A mouse click forwards the claim to the linked house, plays the
 * "claim" trigger, and hides the icon's parent object 0.8 s later.
 */
using UnityEngine;

public class Idle_DiamondController : MonoBehaviour
{
    [SerializeField] private GameObject controller;
    Idle_HouseController idle_HouseController;
    private Animator animator;

    void Awake()
    {
        idle_HouseController = controller.GetComponent<Idle_HouseController>();
        animator = GetComponent<Animator>();
    }
    private void OnMouseDown()
    {
        GetDiamonds();
    }

    private void GetDiamonds()
    {
        // The animation and hiding run whether or not the house accepted the claim.
        idle_HouseController.ClaimDiamonds();
        animator.SetTrigger("claim");
        Invoke("SetUnactive", 0.8f);
    }

    private void SetUnactive()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
