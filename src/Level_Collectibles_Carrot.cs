/*
 * Handles a carrot pickup. The first trigger from an object tagged Player or PlayerColl adds a
 * carrot on Level_HUD, plays the collect animation and sound, stops the parent CollectibleMovement
 * when moving is set, and hides the object one second later.
 */
using UnityEngine;

public class Level_Collectibles_Carrot : MonoBehaviour
{
    private SavingScript savingScript = null;
    private SoundManager soundManager = null;
    private Level_HUD level_HUD = null;

    private Animator anim;

    private CollectibleMovement collectibleMovement;

    public bool moving;

    private bool collected;

    private void Start()
    {
        soundManager = SoundManager.Instance;
        level_HUD = Level_HUD.Instance;

        anim = GetComponent<Animator>();

        // moving must be set before Start, because the parent CollectibleMovement is looked up
        // only here.
        if (moving)
        {
            collectibleMovement = GetComponentInParent<CollectibleMovement>();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // collected stops a second count when a Player and a PlayerColl collider both enter.
        if (!collected)
        {
            if (collision.CompareTag("Player") || collision.CompareTag("PlayerColl"))
            {
                collected = true;
                level_HUD.AddCarrot();
                anim.Play("coll_carrot_collect");
                // The one-second Invoke lets the animation play; after it, the object is
                // deactivated rather than destroyed.
                Invoke("DestroyCarrot", 1);
                soundManager.CollectCarrotSound();

                if (moving)
                {
                    collectibleMovement.moving = false;
                }
            }
        }
    }

    private void DestroyCarrot()
    {
        gameObject.SetActive(false);
    }
}
