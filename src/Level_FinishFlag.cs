/*
 * Ends a level when the player touches the flag. It plays the flag animation, marks the player
 * victorious, moves the camera from the player onto the flag with its offsets cleared, plays the
 * finish sound and stops the music. A coroutine then lights three fireworks in turn and opens the
 * victory panel.
 */
using System.Collections;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Level_FinishFlag : MonoBehaviour
{
    private SoundManager soundManager;
    private Level_UI level_UI;
    private Animator anim;
    private Player player;

    [SerializeField]
    private GameObject firework_0;
    [SerializeField]
    private GameObject firework_1;
    [SerializeField]
    private GameObject firework_2;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        soundManager = SoundManager.Instance;
        level_UI = Level_UI.Instance;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            anim.Play("FinishFlag_Show");
            collision.GetComponent<Player>().playerVictory = true;

            ProCamera2D.Instance.RemoveCameraTarget(collision.transform, 0.0f);
            ProCamera2D.Instance.OffsetX = 0.0f;
            ProCamera2D.Instance.OffsetY = 0.0f;
            ProCamera2D.Instance.AddCameraTarget(transform);

            StartCoroutine("Finish");

            soundManager.LevelFinishSound();
            soundManager.StopMusic();
        }
    }

    IEnumerator Finish()
    {
        // Fireworks appear 0.6, 1.0 and 1.4 seconds after the touch, and the panel opens together
        // with the last one.
        yield return new WaitForSeconds(0.6f);
        firework_0.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        firework_1.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        firework_2.SetActive(true);
        level_UI.VictoryPanelStatus(true);
    }
}
