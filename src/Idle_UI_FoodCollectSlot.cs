/*
 * Handles one tile of the food grid, which Idle_UIFoodPanel's touch raycast calls Collect on. The
 * first call plays the collect sound and animation, marks the tile collected, lowers the parent
 * panel's activeFoods and adds 2 food. Later calls do nothing until the panel's Refill clears
 * collected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Idle_UI_FoodCollectSlot : MonoBehaviour
{
    private SavingScript savingScript = null;
    private Idle_UIFoodPanel idle_UIFoodPanel = null;
    private Idle_UI idle_UI;
    private bool canCollect;
    private bool pointerDown;
    public bool collected;

    [HideInInspector] public Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
        idle_UIFoodPanel = GetComponentInParent<Idle_UIFoodPanel>();
        idle_UI = Idle_UI.Instance;
    }

    public void Collect()
    {
        if (!collected)
        {
            SoundManager.Instance.OtherIconDropSound();
            collected = true;
            animator.Play("foodslot_collect");
            idle_UIFoodPanel.activeFoods -= 1;
            savingScript.food += 2;
        }
    }
}
