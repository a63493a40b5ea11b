/*
 * Handles a coin pickup. The first trigger from an object tagged Player or PlayerColl adds a coin
 * on Level_HUD, plays the collect animation and coin sound, stops the parent CollectibleMovement
 * when moving is set, and hides the object a second later.
 */
using UnityEngine;

public class Level_Collectibles_Coin : MonoBehaviour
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

        // moving must be set before Start, since the parent CollectibleMovement is only looked up
        // here.
        if (moving)
        {
            collectibleMovement = GetComponentInParent<CollectibleMovement>();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // collected keeps one coin from counting twice when both player tags enter the trigger.
        if (!collected)
        {
            if (collision.CompareTag("Player") || collision.CompareTag("PlayerColl"))
            {
                collected = true;
                level_HUD.AddCoin();
                anim.Play("coll_coin_collect");
                // Deactivation waits one second so the collect animation can play.
                Invoke("DestroyCoin", 1);
                soundManager.CollectCoinSound();

                if (moving)
                {
                    collectibleMovement.moving = false;
                }
            }
        }
    }

    private void DestroyCoin()
    {
        gameObject.SetActive(false);
    }
}
