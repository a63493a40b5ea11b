/*
 * Tints the sprite with flashColor for flashTime seconds, then restores the colour it had before
 * the flash; calling FlashMe again mid-flash restarts the timer.
 */
using UnityEngine;

/// <summary>
/// Flashes the object's sprite white for a moment, then gives it back its colour.
/// </summary>
public class SpriteFlasher : MonoBehaviour
{
    [SerializeField] private float flashTime = 0.1f;
    [SerializeField] private Color flashColor = new Color(1, 1, 1, 0.5f);

    private SpriteRenderer spriteRenderer;
    private Color normalColor;
    private bool flashing;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void FlashMe()
    {
        // Only a call that starts a flash saves the colour, so a repeated call never saves
        // flashColor as the normal colour.
        if (!flashing)
        {
            normalColor = spriteRenderer.color;
            flashing = true;
        }
        spriteRenderer.color = flashColor;
        // Dropping the pending end extends the flash: calls at 0 s and 0.05 s with flashTime 0.1
        // end it at 0.15 s.
        CancelInvoke("EndFlash");
        Invoke("EndFlash", flashTime);
    }

    private void EndFlash()
    {
        spriteRenderer.color = normalColor;
        flashing = false;
    }
}
