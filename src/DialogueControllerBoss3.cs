/*
 * Runs the third boss cutscene dialogue. StartDialogue shows the black bars and starts a timed
 * coroutine that swaps the speaker portrait and types out localized lines letter by letter.
 * Partway through, it calls CutScene_lvl_3_castle to spawn the boss, with a camera shake, and then
 * to start its movement before hiding the bars. The scene-wide instance is exposed through
 * Instance and set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Com.LuisPedroFonseca.ProCamera2D;

public class DialogueControllerBoss3 : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so the controller that woke last is the one Instance returns.
    /// </summary>
    private static DialogueControllerBoss3 instance = null;

    public static DialogueControllerBoss3 Instance { get { return instance; } }

    private Animator animator;

    private bool animatingText;

    [SerializeField]
    private GameObject go_image_speaker;
    
    private Image image_speaker;
    [SerializeField]
    private TextMeshProUGUI text_dialogue;

    [SerializeField]
    private List<string> texts;
    [SerializeField]
    private List<Sprite> sprites_speaker;

    [SerializeField]
    private float textSpeed = 0.001f;

    private void Awake()
    {
        instance = this;
        animator = GetComponent<Animator>();
        image_speaker = go_image_speaker.GetComponent<Image>();
    }

    IEnumerator DialogueProcess(float _startDelay)
    {
        yield return new WaitForSeconds(_startDelay);

        image_speaker.sprite = sprites_speaker[0];

        yield return new WaitForSeconds(0.1f);
        // Typing runs as its own coroutine, so the fixed waits in this sequence count from when a
        // line starts typing, not from when it finishes.
        StartCoroutine(AnimateText("cutscene_boss_3_0"));


        yield return new WaitForSeconds(2.2f);
        StartCoroutine(AnimateText("cutscene_boss_3_1"));


        yield return new WaitForSeconds(2.2f);
        CutScene_lvl_3_castle.Instance.SpawnBoss();
        ProCamera2DShake.Instance.Shake(2.4f, new Vector2(8f, 8f), 25, 0.8f, -1f, default(Vector3), 0.01f, false);
        StartCoroutine(AnimateText("cutscene_boss_3_2"));

        yield return new WaitForSeconds(1f);
        image_speaker.sprite = sprites_speaker[1];
        StartCoroutine(AnimateText("cutscene_boss_3_3"));

        yield return new WaitForSeconds(0.4f);
        CutScene_lvl_3_castle.Instance.StartMovement();

        yield return new WaitForSeconds(0.8f);
        EndDialogue();
    }

    public void StartDialogue()
    {
        animator.Play("BlackBars_show");
        StartCoroutine(DialogueProcess(1.2f));
    }

    private void EndDialogue()
    {
        animator.Play("BlackBars_hide");
    }

    IEnumerator AnimateText(string _text_id)
    {
        animatingText = true;
        string text = I2.Loc.LocalizationManager.GetTranslation(_text_id);

        // The loop runs text.Length + 1 times so the shown text grows from empty at i = 0 to the
        // full line; a 3-character line shows 0, 1, 2, then 3 characters.
        for (int i = 0; i < text.Length + 1; i++)
        {
            text_dialogue.text = text.Substring(0, i);
            // When textSpeed is shorter than a frame, each wait lasts about one frame, so typing
            // advances roughly one character per frame.
            yield return new WaitForSeconds(textSpeed);
        }
        animatingText = false;
    }
}
