/*
 * Handles a crown pickup. Each frame it spins sunRay about the z axis by rotationSpeed degrees per
 * second. On the first trigger from a Player or PlayerColl object, it sets crownsUnlocked[idx] to
 * 1 in SavingScript, plays the collect animation with the coin sound, stops the parent movement
 * when moving is set, and hides itself one second later.
 */
using UnityEngine;

public class Level_Collectibles_Crown : MonoBehaviour
{
    private SavingScript savingScript = null;
    private SoundManager soundManager = null;
    private Level_HUD level_HUD = null;

    private Animator anim;

    private CollectibleMovement collectibleMovement;

    public bool moving;

    private bool collected;

    public GameObject sunRay;
    public int idx;
    public float rotationSpeed = 5;

    private void Start()
    {
        savingScript = SavingScript.instance;
        soundManager = SoundManager.Instance;
        level_HUD = Level_HUD.Instance;

        anim = GetComponent<Animator>();

        // The parent CollectibleMovement is only fetched when moving is already set at Start.
        if (moving)
        {
            collectibleMovement = GetComponentInParent<CollectibleMovement>();
        }
    }

    private void Update()
    {
        sunRay.transform.Rotate(new Vector3(0, 0, 1), Time.deltaTime * rotationSpeed);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collected)
        {
            if (collision.CompareTag("Player") || collision.CompareTag("PlayerColl"))
            {
                collected = true;
                // idx selects this crown's entry in the saved array; unlike the other pickups,
                // nothing is added to Level_HUD.
                savingScript.crownsUnlocked[idx] = 1;
                anim.Play("coll_crown_collect");
                // Deactivation waits one second so the collect animation can finish.
                Invoke("DestroyCrown", 1);
                soundManager.CollectCoinSound();

                if (moving)
                {
                    collectibleMovement.moving = false;
                }
            }
        }
    }

    private void DestroyCrown()
    {
        gameObject.SetActive(false);
    }
}
