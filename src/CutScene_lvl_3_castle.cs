/*
 * Starts the level 3 castle boss cutscene when the player enters this trigger: the playerStart
 * flag is cleared, horizontal movement stops 1.5 seconds later, and the boss 3 dialogue begins.
 * SpawnBoss and StartMovement are public through Instance so other code can call them.
 */
using UnityEngine;

public class CutScene_lvl_3_castle : MonoBehaviour
{
    private DialogueControllerBoss3 dialogueController;

    [SerializeField] private GameObject blackBars;
    [SerializeField] private GameObject boss;

    private static CutScene_lvl_3_castle instance = null;
    public static CutScene_lvl_3_castle Instance
    {
        get { return instance; }
    }
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        dialogueController = DialogueControllerBoss3.Instance;
    }
    void StopMovement()
    {
        Player.Instance.moveX = 0;
    }
    public void SpawnBoss()
    {
        boss.SetActive(true);
    }
    public void StartMovement()
    {
        Player.Instance.moveX = 1;
        Player.Instance.playerStart = true;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Player.Instance.playerStart = false;
            // moveX keeps its current value for 1.5 seconds before StopMovement zeroes it.
            Invoke("StopMovement", 1.5f);
            dialogueController.StartDialogue();
        }
    }
}
