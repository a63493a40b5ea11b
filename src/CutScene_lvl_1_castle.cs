/*
 * Starts the level 1 castle boss cutscene when the player enters this trigger: the playerStart
 * flag is cleared, horizontal movement stops 1.5 seconds later, and the boss dialogue begins. That
 * dialogue later calls SpawnBoss and StartMovement through Instance.
 */
using UnityEngine;

public class CutScene_lvl_1_castle : MonoBehaviour
{
    private DialogueControllerBoss1 dialogueController;

    [SerializeField] private GameObject blackBars;
    [SerializeField] private GameObject boss;

    private static CutScene_lvl_1_castle instance = null;
    public static CutScene_lvl_1_castle Instance
    {
        get { return instance; }
    }
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // Read in Start, after every Awake has run, so the dialogue controller has already set its
        // Instance.
        dialogueController = DialogueControllerBoss1.Instance;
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
            Invoke("StopMovement", 1.5f);
            dialogueController.StartDialogue();
        }
    }
}
