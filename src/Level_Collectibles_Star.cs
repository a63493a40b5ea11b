/*
 * Handles a star pickup. The first trigger from an object tagged Player or PlayerColl adds a star
 * on Level_HUD, plays the collect animation and star sound, stops the parent CollectibleMovement
 * when moving is set, and hides the object after one second.
 */
using UnityEngine;

public class Level_Collectibles_Star : MonoBehaviour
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
        level_HUD = Level_HUD.Instance;
        soundManager = SoundManager.Instance;

        anim = GetComponent<Animator>();

        // moving must be set before Start, because the parent CollectibleMovement is fetched only
        // here.
        if (moving)
        {
            collectibleMovement = GetComponentInParent<CollectibleMovement>();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // collected stops one star from counting twice when both player tags touch it.
        if (!collected)
        {
            if (collision.CompareTag("Player") || collision.CompareTag("PlayerColl"))
            {
                collected = true;
                level_HUD.AddStar();
                anim.Play("coll_star_collect");
                // The one-second delay lets the collect animation play before the object is
                // switched off.
                Invoke("DestroyStar", 1);
                soundManager.CollectStarSound();

                if (moving)
                {
                    collectibleMovement.moving = false;
                }
            }
        }
    }

    private void DestroyStar()
    {
        gameObject.SetActive(false);
    }
}
