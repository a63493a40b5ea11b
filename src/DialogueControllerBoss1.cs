/*
 * Runs the level 1 boss dialogue on a fixed timeline. StartDialogue shows the black bars and,
 * after 1.2 seconds, DialogueProcess types four localized lines with two speaker sprites. Along
 * the way it calls back into CutScene_lvl_1_castle to spawn the boss and resume player movement,
 * and it shakes the camera. It hides the bars about 7.9 seconds after the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Com.LuisPedroFonseca.ProCamera2D;

public class DialogueControllerBoss1 : MonoBehaviour
{
    private Animator animator;

    bool animatingText = false;

    [SerializeField] private GameObject go_image_speaker;
    private Image image_speaker;

    [SerializeField] private TextMeshProUGUI text_dialogue;
    [SerializeField] private List<string> texts;
    [SerializeField] private List<Sprite> sprites_speaker;


    [SerializeField] private float textSpeed = 0.001f;


    private static DialogueControllerBoss1 instance = null;
    public static DialogueControllerBoss1 Instance
    {
        get { return instance; }
    }
    private void Awake()
    {
        // Instance is set in Awake so the castle cutscene can read it in its Start.
        instance = this;
        animator = GetComponent<Animator>();

        image_speaker = go_image_speaker.GetComponent<Image>();
    }
    IEnumerator DialogueProcess(float _startDelay)
    {
        yield return new WaitForSeconds(_startDelay);

        image_speaker.sprite = sprites_speaker[0];
        yield return new WaitForSeconds(0.1f);

        // 0
        StartCoroutine(AnimateText("cutscene_boss_1_0"));

        yield return new WaitForSeconds(2.2f);

        // 1
        StartCoroutine(AnimateText("cutscene_boss_1_1"));

        yield return new WaitForSeconds(2.2f);

        // Relies on CutScene_lvl_1_castle.Instance, which that class assigns in its Awake.
        CutScene_lvl_1_castle.Instance.SpawnBoss();

        ProCamera2DShake.Instance.Shake(2.4F, new Vector2(8, 8), 25, 0.8f);

        // 2
        StartCoroutine(AnimateText("cutscene_boss_1_2"));

        yield return new WaitForSeconds(1f);

        // 3
        image_speaker.sprite = sprites_speaker[1];
        StartCoroutine(AnimateText("cutscene_boss_1_3"));

        yield return new WaitForSeconds(0.4f);

        // Player movement resumes 0.4 seconds after the last line starts, before the bars hide.
        CutScene_lvl_1_castle.Instance.StartMovement();

        yield return new WaitForSeconds(0.8f);

        EndDialogue();
    }
    public void StartDialogue()
    {
        animator.Play("BlackBars_show");
        StartCoroutine(DialogueProcess(1.2f));
    }
    void EndDialogue()
    {
        animator.Play("BlackBars_hide");
    }
    IEnumerator AnimateText(string _text_id)
    {
        animatingText = true;
        string text = I2.Loc.LocalizationManager.GetTranslation(_text_id);

        // Runs Length + 1 times so the last step shows the whole string: "abc" becomes "", "a",
        // "ab", "abc".
        for (int i = 0; i < text.Length + 1; i++)
        {
            text_dialogue.text = text.Substring(0, i);
            yield return new WaitForSeconds(textSpeed);
        }

        animatingText = false;
    }
}
